namespace BoardSharedStructures
{
    /// <summary>
    /// A field of a table or of a query's result
    /// </summary>
    public class BoardConnectorField
    {
        /// <summary>
        /// Name of the field
        /// </summary>
        public string FieldName { get; set; }
    }
}
