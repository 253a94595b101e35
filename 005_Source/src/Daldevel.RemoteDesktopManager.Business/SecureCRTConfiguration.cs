using System.IO;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a SecureCRT add-on entry, stored in the entry as XML.
    /// </summary>
    public class SecureCRTConfiguration
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(SecureCRTConfiguration));

        public string SessionName { get; set; }

        public string SharedSessionsDirectory { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool NewTab { get; set; }

        public string OtherParameters { get; set; }

        /// <summary>
        /// Reads the settings written by <see cref="ToXml"/>; empty settings when there are none.
        /// </summary>
        public static SecureCRTConfiguration FromXml(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return new SecureCRTConfiguration();
            }

            using (var reader = new StringReader(xml))
            {
                return (SecureCRTConfiguration)Serializer.Deserialize(reader) ?? new SecureCRTConfiguration();
            }
        }

        public string ToXml()
        {
            using (var writer = new StringWriter())
            {
                Serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }
    }
}
