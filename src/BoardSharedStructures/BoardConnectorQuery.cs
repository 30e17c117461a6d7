using System;
using System.Linq;
using System.Xml.Serialization;
using BoardSharedStructures.GoogleBigQuery;
using BoardSharedStructures.Odata;
using BoardSharedStructures.REST;
using BoardSharedStructures.Salesforce;
using BoardSharedStructures.Yahoo;

namespace BoardSharedStructures
{
    /// <summary>
    /// A query of a BoardConnector source, saved in the dataset folder
    /// </summary>
    [XmlInclude(typeof(ODataQuery))]
    [XmlInclude(typeof(SalesforceQuery))]
    [XmlInclude(typeof(RESTQuery))]
    [XmlInclude(typeof(YahooQuery))]
    [XmlInclude(typeof(GoogleBigQueryQuery))]
    public class BoardConnectorQuery
    {
        /// <summary>
        /// Name of the query
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Statement sent to the source
        /// </summary>
        public string Statement { get; set; }

        /// <summary>
        /// Connection the query runs on
        /// </summary>
        public BoardConnectorConnection Connection { get; set; }

        /// <summary>
        /// False when the statement is empty or the connection is missing
        /// </summary>
        public bool IsValid
        {
            get { return !string.IsNullOrWhiteSpace(Statement) && Connection != null; }
        }

        /// <summary>
        /// Puts the statement into the one-line form a service request takes
        /// </summary>
        public void StatementForDataReader()
        {
            if (Statement != null)
                Statement = string.Join(" ", Statement.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim())).Trim();
        }
    }
}
