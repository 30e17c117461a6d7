namespace BoardSharedStructures.Yahoo
{
    /// <summary>
    /// The YQL table a Yahoo query reads
    /// </summary>
    public enum YahooQueryType
    {
        Currency,
        Quotes,
        Weather,
        Places
    }
}
