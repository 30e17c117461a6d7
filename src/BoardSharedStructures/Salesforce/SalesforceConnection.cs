namespace BoardSharedStructures.Salesforce
{
    /// <summary>
    /// Connection to Salesforce
    /// </summary>
    public class SalesforceConnection : BoardConnectorConnection
    {
        /// <summary>
        /// User name
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Password of the user
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Security token appended to the password at login
        /// </summary>
        public string SecurityToken { get; set; }
    }
}
