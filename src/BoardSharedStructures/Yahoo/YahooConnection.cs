namespace BoardSharedStructures.Yahoo
{
    /// <summary>
    /// Connection to the Yahoo query language (YQL) service
    /// </summary>
    public class YahooConnection : BoardConnectorConnection
    {
        /// <summary>
        /// Address of the YQL service
        /// </summary>
        public string Url { get; set; }
    }
}
