namespace BoardSharedStructures.GoogleBigQuery.Model
{
    /// <summary>
    /// A field of a BigQuery table
    /// </summary>
    public class BigQueryField : BoardConnectorField
    {
        /// <summary>
        /// Name of the field
        /// </summary>
        public string Name
        {
            get { return FieldName; }
            set { FieldName = value; }
        }

        /// <summary>
        /// BigQuery type of the field
        /// </summary>
        public string Type { get; set; }
    }
}
