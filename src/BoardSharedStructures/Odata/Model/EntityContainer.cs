using System.Collections.Generic;

namespace BoardSharedStructures.Odata.Model
{
    /// <summary>
    /// The entity container of an OData service's metadata
    /// </summary>
    public class EntityContainer
    {
        /// <summary>
        /// Name of the container
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Entity sets of the container
        /// </summary>
        public List<EntitySet> EntitySets { get; set; } = new List<EntitySet>();
    }
}
