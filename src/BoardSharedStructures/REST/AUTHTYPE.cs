namespace BoardSharedStructures.REST
{
    /// <summary>
    /// How a REST connection authenticates
    /// </summary>
    public enum AUTHTYPE
    {
        None,
        QueryString,
        Simple,
        NTLM
    }
}
