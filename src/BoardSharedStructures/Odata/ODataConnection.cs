namespace BoardSharedStructures.Odata
{
    /// <summary>
    /// Connection to an OData service
    /// </summary>
    public class ODataConnection : BoardConnectorConnection
    {
        /// <summary>
        /// Root address of the service
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// User name, empty for none
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Password of the user
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Request timeout in seconds
        /// </summary>
        public int ConnectionTimeout { get; set; } = 60;
    }
}
