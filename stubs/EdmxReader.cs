// Stand-in for the EdmxReader of Microsoft.OData.Edm 6: the served Microsoft.OData.Edm 7 names it CsdlReader.
using System.Xml;

namespace Microsoft.OData.Edm.Csdl
{
    /// <summary>
    /// Reads OData v4 metadata (EDMX 4.0) by handing on to CsdlReader
    /// </summary>
    public static class EdmxReader
    {
        public static IEdmModel Parse(XmlReader reader)
        {
            return CsdlReader.Parse(reader);
        }
    }
}
