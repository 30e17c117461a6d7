using System.Xml.Serialization;
using BoardSharedStructures.GoogleBigQuery;
using BoardSharedStructures.Odata;
using BoardSharedStructures.REST;
using BoardSharedStructures.Salesforce;
using BoardSharedStructures.Yahoo;

namespace BoardSharedStructures
{
    /// <summary>
    /// A connection to a BoardConnector source, saved in the dataset folder
    /// </summary>
    [XmlInclude(typeof(ODataConnection))]
    [XmlInclude(typeof(SalesforceConnection))]
    [XmlInclude(typeof(RESTConnection))]
    [XmlInclude(typeof(YahooConnection))]
    [XmlInclude(typeof(GoogleBigQueryConnection))]
    public class BoardConnectorConnection
    {
        /// <summary>
        /// Name of the connection
        /// </summary>
        public string ConnectionName { get; set; }
    }
}
