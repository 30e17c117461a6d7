// Stand-in for Microsoft.Data.Edm and Microsoft.Data.OData (the OData v1-3 libraries), which no registry
// here serves: a reader of v1-3 EDMX metadata with the members that BoardAdapters calls.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Data.Edm
{
    public enum EdmPropertyKind { None, Structural, Navigation }

    public enum EdmSchemaElementKind { None, TypeDefinition, Function, ValueTerm, EntityContainer }

    public interface IEdmModel { }

    public interface IEdmEntityContainer
    {
        string Name { get; }
    }

    public interface IEdmEntitySet
    {
        string Name { get; }

        IEdmEntityType ElementType { get; }
    }

    public interface IEdmEntityType
    {
        string Name { get; }

        IEnumerable<IEdmProperty> DeclaredProperties { get; }
    }

    public interface IEdmProperty
    {
        string Name { get; }

        EdmPropertyKind PropertyKind { get; }
    }

    public static class ExtensionMethods
    {
        public static IEnumerable<IEdmEntityContainer> EntityContainers(this IEdmModel model)
        {
            // Any model not built by EdmxReader.Parse in this stub fails this cast, whereas the
            // library lists the containers of any model.
            return ((EdmxModel)model).Containers;
        }

        public static IEnumerable<IEdmEntitySet> EntitySets(this IEdmEntityContainer container)
        {
            return ((EdmxEntityContainer)container).Sets;
        }
    }

    internal class EdmxModel : IEdmModel
    {
        public List<EdmxEntityContainer> Containers = new List<EdmxEntityContainer>();
    }

    internal class EdmxEntityContainer : IEdmEntityContainer
    {
        public string Name { get; set; }

        public bool IsDefault { get; set; }

        public List<IEdmEntitySet> Sets = new List<IEdmEntitySet>();
    }

    internal class EdmxEntitySet : IEdmEntitySet
    {
        public string Name { get; set; }

        public IEdmEntityType ElementType { get; set; }
    }

    internal class EdmxEntityType : IEdmEntityType
    {
        public string Name { get; set; }

        public IEnumerable<IEdmProperty> DeclaredProperties { get; set; }
    }

    internal class EdmxProperty : IEdmProperty
    {
        public string Name { get; set; }

        public EdmPropertyKind PropertyKind { get; set; }
    }
}

namespace Microsoft.Data.Edm.Csdl
{
    /// <summary>
    /// Reads OData v1-3 metadata (EDMX 1.0 to 3.0)
    /// </summary>
    public static class EdmxReader
    {
        public static IEdmModel Parse(XmlReader reader)
        {
            var model = new EdmxModel();
            // Any Schema element anywhere in the document is read, with no check of the Edmx root
            // or version, whereas the library's Parse throws on a document that is not EDMX.
            var schemas = XDocument.Load(reader).Descendants().Where(e => e.Name.LocalName == "Schema").ToList();
            var types = new Dictionary<string, EdmxEntityType>();
            foreach (var schema in schemas)
            {
                foreach (var type in schema.Elements().Where(e => e.Name.LocalName == "EntityType"))
                {
                    var entityType = new EdmxEntityType
                    {
                        Name = (string)type.Attribute("Name"),
                        DeclaredProperties = type.Elements()
                            .Where(p => p.Name.LocalName == "Property" || p.Name.LocalName == "NavigationProperty")
                            .Select(p => new EdmxProperty { Name = (string)p.Attribute("Name"), PropertyKind = p.Name.LocalName == "Property" ? EdmPropertyKind.Structural : EdmPropertyKind.Navigation })
                            .ToList()
                    };
                    types[(string)schema.Attribute("Namespace") + "." + entityType.Name] = entityType;
                    if (schema.Attribute("Alias") != null)
                        types[(string)schema.Attribute("Alias") + "." + entityType.Name] = entityType;
                }
            }
            foreach (var container in schemas.SelectMany(s => s.Elements()).Where(e => e.Name.LocalName == "EntityContainer"))
            {
                var entityContainer = new EdmxEntityContainer
                {
                    Name = (string)container.Attribute("Name"),
                    IsDefault = container.Attributes().Any(a => a.Name.LocalName == "IsDefaultEntityContainer" && a.Value == "true")
                };
                foreach (var set in container.Elements().Where(e => e.Name.LocalName == "EntitySet"))
                {
                    EdmxEntityType type;
                    types.TryGetValue((string)set.Attribute("EntityType"), out type);
                    entityContainer.Sets.Add(new EdmxEntitySet { Name = (string)set.Attribute("Name"), ElementType = type });
                }
                model.Containers.Add(entityContainer);
            }
            return model;
        }
    }
}

namespace Microsoft.Data.OData
{
    using Microsoft.Data.Edm;

    public static class ODataUtils
    {
        /// <summary>
        /// True when the metadata marks the container as the service's default one
        /// </summary>
        public static bool IsDefaultEntityContainer(IEdmModel model, IEdmEntityContainer container)
        {
            return ((EdmxEntityContainer)container).IsDefault;
        }
    }
}
