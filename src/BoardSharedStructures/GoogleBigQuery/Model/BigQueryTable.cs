using System.Collections.Generic;

namespace BoardSharedStructures.GoogleBigQuery.Model
{
    /// <summary>
    /// A table of a BigQuery dataset with its fields
    /// </summary>
    public class BigQueryTable : BoardConnectorTable
    {
        /// <summary>
        /// Fields of the table
        /// </summary>
        public List<BoardConnectorField> Fields { get; set; }
    }
}
