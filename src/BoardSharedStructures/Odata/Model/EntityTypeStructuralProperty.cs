namespace BoardSharedStructures.Odata.Model
{
    /// <summary>
    /// A structural property of an entity type
    /// </summary>
    public class EntityTypeStructuralProperty
    {
        /// <summary>
        /// Name of the property
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Creates the property of an OData v4 property
        /// </summary>
        /// <param name="property">Property of the v4 model</param>
        /// <returns>The property</returns>
        public static EntityTypeStructuralProperty Create(Microsoft.OData.Edm.IEdmProperty property)
        {
            return new EntityTypeStructuralProperty { Name = property.Name };
        }

        /// <summary>
        /// Creates the property of an OData v1-3 property
        /// </summary>
        /// <param name="property">Property of the v1-3 model</param>
        /// <returns>The property</returns>
        public static EntityTypeStructuralProperty Create(Microsoft.Data.Edm.IEdmProperty property)
        {
            return new EntityTypeStructuralProperty { Name = property.Name };
        }
    }
}
