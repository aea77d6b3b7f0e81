// Stand-in for Microsoft.Data.Edm (IEdmModel, EdmxReader): the service model the generated context hands to the client.
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Data.Edm
{
    public interface IEdmModel
    {
    }

    sealed class EdmxModel : IEdmModel
    {
        internal EdmxModel(XDocument document) { Document = document; }
        internal XDocument Document { get; private set; }
    }
}

namespace Microsoft.Data.Edm.Csdl
{
    public static class EdmxReader
    {
        public static IEdmModel Parse(XmlReader reader)
        {
            return new EdmxModel(XDocument.Load(reader));
        }
    }
}
