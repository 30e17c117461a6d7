namespace BoardSharedStructures
{
    /// <summary>
    /// Data reader protocol handed by the host for a protocol index
    /// </summary>
    public class AsciiDataReadProtocol
    {
        /// <summary>
        /// True when the protocol reads a BoardConnector query
        /// </summary>
        public bool BoardConnector { get; set; }

        /// <summary>
        /// Name of the query to read
        /// </summary>
        public string BoardConnectorQueryName { get; set; }

        /// <summary>
        /// Delimiter written between the values of a row
        /// </summary>
        public string CSVDelimiter { get; set; }
    }
}
