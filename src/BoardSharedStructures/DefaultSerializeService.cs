namespace BoardSharedStructures
{
    /// <summary>
    /// Default serialization service given to the adapters by the factory
    /// </summary>
    public class DefaultSerializeService : ISerializeService
    {
    }
}
