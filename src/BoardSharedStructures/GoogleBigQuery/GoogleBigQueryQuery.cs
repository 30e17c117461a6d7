namespace BoardSharedStructures.GoogleBigQuery
{
    /// <summary>
    /// A query of a Google BigQuery source
    /// </summary>
    public class GoogleBigQueryQuery : BoardConnectorQuery
    {
    }
}
