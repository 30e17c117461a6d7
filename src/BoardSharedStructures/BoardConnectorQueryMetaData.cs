using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// The fields a query extracts
    /// </summary>
    public class BoardConnectorQueryMetaData
    {
        /// <summary>
        /// Fields of the query's result
        /// </summary>
        public List<BoardConnectorField> ExtractionMetadataList { get; set; }
    }
}
