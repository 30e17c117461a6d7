using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// The queries of the repository
    /// </summary>
    public class BoardConnectorRepositoryMetadata
    {
        /// <summary>
        /// Saved queries
        /// </summary>
        public List<BoardConnectorQuery> RepositoryMetadataList { get; set; }
    }
}
