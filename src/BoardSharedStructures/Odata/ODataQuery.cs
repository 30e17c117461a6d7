namespace BoardSharedStructures.Odata
{
    /// <summary>
    /// A query of a OData source
    /// </summary>
    public class ODataQuery : BoardConnectorQuery
    {
    }
}
