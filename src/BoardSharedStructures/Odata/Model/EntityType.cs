using System.Collections.Generic;

namespace BoardSharedStructures.Odata.Model
{
    /// <summary>
    /// The entity type of an entity set
    /// </summary>
    public class EntityType
    {
        /// <summary>
        /// Name of the type
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Navigation properties of the type
        /// </summary>
        public List<EntityTypeNavigationProperty> NavigationProperties { get; set; } = new List<EntityTypeNavigationProperty>();

        /// <summary>
        /// Structural properties of the type
        /// </summary>
        public List<EntityTypeStructuralProperty> StructuralProperties { get; set; } = new List<EntityTypeStructuralProperty>();
    }
}
