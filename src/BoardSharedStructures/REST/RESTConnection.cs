namespace BoardSharedStructures.REST
{
    /// <summary>
    /// Connection to a REST service
    /// </summary>
    public class RESTConnection : BoardConnectorConnection
    {
        /// <summary>
        /// Root address of the service
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// How the connection authenticates
        /// </summary>
        public AUTHTYPE AuthType { get; set; }

        /// <summary>
        /// Name of the first query-string parameter
        /// </summary>
        public string Param1 { get; set; }

        /// <summary>
        /// Value of the first query-string parameter
        /// </summary>
        public string Value1 { get; set; }

        /// <summary>
        /// Name of the second query-string parameter
        /// </summary>
        public string Param2 { get; set; }

        /// <summary>
        /// Value of the second query-string parameter
        /// </summary>
        public string Value2 { get; set; }

        /// <summary>
        /// User name
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Password of the user
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// HTTP method as RestSharp's Method value: 0 GET, 1 POST
        /// </summary>
        public int RestMethod { get; set; }
    }
}
