namespace BoardSharedStructures.GoogleBigQuery
{
    /// <summary>
    /// Connection to a Google BigQuery dataset through a service account
    /// </summary>
    public class GoogleBigQueryConnection : BoardConnectorConnection
    {
        /// <summary>
        /// E-mail of the service account
        /// </summary>
        public string ServiceAccountEmail { get; set; }

        /// <summary>
        /// Path of the service account's .p12 key
        /// </summary>
        public string CertificateFilePath { get; set; }

        /// <summary>
        /// Password of the key
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Project of the dataset
        /// </summary>
        public string ProjectID { get; set; }

        /// <summary>
        /// Dataset the queries read
        /// </summary>
        public string DatasetID { get; set; }
    }
}
