// Stand-in for Microsoft.Data.Edm (IEdmModel, EdmxReader): the service model the generated context hands to the client.
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Data.Edm
{
    public interface IEdmModel
    {
    }

    sealed class EdmxModel : IEdmModel { }
}

namespace Microsoft.Data.Edm.Csdl
{
    public static class EdmxReader
    {
        public static IEdmModel Parse(XmlReader reader)
        {
            XDocument.Load(reader);
            return new EdmxModel();
        }
    }
}
