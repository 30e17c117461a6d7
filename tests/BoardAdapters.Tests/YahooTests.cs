/*
 * Runs the Yahoo adapter against the YQL path of the local test server through one shared
 * connection. It checks the rows for each query type and key list, the empty result of a blank
 * statement, the field list and the table listing.
 */
using System.Data;
using System.Linq;
using BoardAdapters.Utils;
using BoardSharedStructures.Yahoo;
using Xunit;

namespace BoardAdapters.Tests
{
    [Collection("stand-in")]
    public class YahooTests
    {
        private static readonly YahooConnection Connection = new YahooConnection { ConnectionName = "Yql", Url = StandInFixture.Url + "yql" };

        /// <summary>
        /// Only the query type and the key list vary between calls.
        /// </summary>
        private static DataTable Run(YahooQueryType type, string statement)
        {
            var query = new YahooQuery { Name = "Yahoo", QueryType = type, Statement = statement, Connection = Connection };
            return AdaptersFactoryForServer.GetAdapter(query).ExecuteQuery(query, Connection);
        }

        [Fact]
        public void LoginSucceeds()
        {
            Assert.True(AdaptersFactoryForServer.GetAdapter(new YahooQuery()).Login(Connection));
        }

        [Fact]
        public void ExecuteQueryGivesTheRowsOfTheKeys()
        {
            var rates = Run(YahooQueryType.Currency, "USDEUR,EURGBP");
            // Columns keep the server's order, with the key column id last.
            Assert.Equal(new[] { "Name", "Rate", "Date", "id" }, rates.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Values are read by name, one row per requested key, in request order.
            Assert.Equal(new[] { "USDEUR 0.9210", "EURGBP 0.8470" }, rates.Rows.Cast<DataRow>().Select(r => r["id"] + " " + r["Rate"]));

            var place = Assert.Single(Run(YahooQueryType.Places, "Milan").Rows.Cast<DataRow>());
            Assert.Equal("718345 45.4642 9.1900", place["woeid"] + " " + place["latitude"] + " " + place["longitude"]);
        }

        [Fact]
        public void ExecuteQueryOfAnEmptyStatementGivesAnEmptyTable()
        {
            // A blank statement gives a table with no columns, not null.
            Assert.Empty(Run(YahooQueryType.Quotes, "").Columns);
        }

        [Fact]
        public void QueryFieldsListsTheColumnsOfTheResult()
        {
            var query = new YahooQuery { Name = "Yahoo", QueryType = YahooQueryType.Quotes, Statement = "ACME", Connection = Connection };
            // The Quotes fields end with the key column symbol, as Currency ends with id.
            Assert.Equal(new[] { "Name", "LastTradePriceOnly", "Currency", "symbol" }, AdaptersFactoryForServer.GetAdapter(query).QueryFields(query, Connection).Select(f => f.FieldName));
        }

        [Fact]
        public void TablesAreTheYqlTablesAndFieldsTheirKey()
        {
            var utils = new BoardConnectorUtils();
            var adapter = AdaptersFactoryForServer.GetAdapter(new YahooQuery());
            var tables = utils.GetAllTables(adapter, Connection);
            Assert.Equal(new[] { "yahoo.finance.xchange", "yahoo.finance.quotes", "weather.forecast", "geo.places" }, tables.Select(t => t.Name));
            // tables[2] is weather.forecast, whose only field is its key, woeid.
            Assert.Equal("woeid", Assert.Single(utils.GetAllFields(adapter, tables[2], Connection)).FieldName);
        }
    }
}
