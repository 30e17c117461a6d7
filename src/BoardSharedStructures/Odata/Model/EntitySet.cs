namespace BoardSharedStructures.Odata.Model
{
    /// <summary>
    /// An entity set of an OData service, read as a table
    /// </summary>
    public class EntitySet : BoardConnectorTable
    {
        /// <summary>
        /// Type of the set's entities
        /// </summary>
        public EntityType EntityType { get; set; }

        /// <summary>
        /// Creates the set of an OData v4 entity set, its properties left to the caller
        /// </summary>
        /// <param name="entitySet">Entity set of the v4 model</param>
        /// <returns>The entity set</returns>
        public static EntitySet Create(Microsoft.OData.Edm.IEdmEntitySet entitySet)
        {
            return new EntitySet { Name = entitySet.Name, EntityType = new EntityType { Name = Microsoft.OData.Edm.ExtensionMethods.EntityType(entitySet).Name } };
        }

        /// <summary>
        /// Creates the set of an OData v1-3 entity set, its properties left to the caller
        /// </summary>
        /// <param name="entitySet">Entity set of the v1-3 model</param>
        /// <returns>The entity set</returns>
        public static EntitySet Create(Microsoft.Data.Edm.IEdmEntitySet entitySet)
        {
            return new EntitySet { Name = entitySet.Name, EntityType = new EntityType { Name = entitySet.ElementType.Name } };
        }
    }
}
