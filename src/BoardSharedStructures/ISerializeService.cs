namespace BoardSharedStructures
{
    /// <summary>
    /// Serialization service handed to every adapter
    /// </summary>
    public interface ISerializeService
    {
    }
}
