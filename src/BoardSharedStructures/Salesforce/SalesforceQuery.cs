namespace BoardSharedStructures.Salesforce
{
    /// <summary>
    /// A query of a Salesforce source
    /// </summary>
    public class SalesforceQuery : BoardConnectorQuery
    {
    }
}
