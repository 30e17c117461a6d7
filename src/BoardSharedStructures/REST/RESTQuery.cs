namespace BoardSharedStructures.REST
{
    /// <summary>
    /// A query of a REST source
    /// </summary>
    public class RESTQuery : BoardConnectorQuery
    {
    }
}
