using System.Collections.Generic;
using System.Linq;

namespace BoardSharedStructures.Yahoo
{
    /// <summary>
    /// A Yahoo query: a comma-separated list of the keys of its YQL table
    /// </summary>
    public class YahooQuery : BoardConnectorQuery
    {
        /// <summary>
        /// YQL table and key field of each query type
        /// </summary>
        public static readonly IDictionary<YahooQueryType, KeyValuePair<string, string>> Tables = new Dictionary<YahooQueryType, KeyValuePair<string, string>>
        {
            { YahooQueryType.Currency, new KeyValuePair<string, string>("yahoo.finance.xchange", "pair") },
            { YahooQueryType.Quotes, new KeyValuePair<string, string>("yahoo.finance.quotes", "symbol") },
            { YahooQueryType.Weather, new KeyValuePair<string, string>("weather.forecast", "woeid") },
            { YahooQueryType.Places, new KeyValuePair<string, string>("geo.places", "text") }
        };

        /// <summary>
        /// The YQL table the query reads
        /// </summary>
        public YahooQueryType QueryType { get; set; }

        /// <summary>
        /// Builds the YQL statement asking the table of the type for the keys of the statement
        /// </summary>
        /// <param name="queryType">Type of the query</param>
        /// <param name="statement">Comma-separated keys</param>
        /// <returns>select * from table where key in ("A","B")</returns>
        public static string GetCompleteStatement(YahooQueryType queryType, string statement)
        {
            // Keys are trimmed and empty ones dropped. Backslashes are escaped before quotes, or
            // the backslashes added for quotes would be doubled. For example, ` EURUSD, ,A"B`
            // gives "EURUSD","A\"B". A statement with no keys gives "in ()", and a null statement
            // throws.
            var keys = statement.Split(',').Select(k => k.Trim()).Where(k => k.Length > 0).Select(k => "\"" + k.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
            // A query type missing from Tables throws KeyNotFoundException. For example, Currency
            // with "EURUSD,USDJPY" gives: select * from yahoo.finance.xchange where pair in
            // ("EURUSD","USDJPY").
            return "select * from " + Tables[queryType].Key + " where " + Tables[queryType].Value + " in (" + string.Join(",", keys) + ")";
        }
    }
}
