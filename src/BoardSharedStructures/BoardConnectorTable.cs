namespace BoardSharedStructures
{
    /// <summary>
    /// A table of a source
    /// </summary>
    public class BoardConnectorTable
    {
        /// <summary>
        /// Name of the table
        /// </summary>
        public string Name { get; set; }
    }
}
