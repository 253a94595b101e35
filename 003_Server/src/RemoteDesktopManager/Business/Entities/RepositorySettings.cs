using System.IO;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The settings of a vault, stored as XML with it.
    /// </summary>
    public class RepositorySettings
    {
        public string ToXML()
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(RepositorySettings)).Serialize(writer, this);
                return writer.ToString();
            }
        }
    }
}
