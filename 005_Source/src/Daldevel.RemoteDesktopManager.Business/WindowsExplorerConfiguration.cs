using System.IO;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a Windows Explorer add-on entry, stored in the entry as XML.
    /// </summary>
    public class WindowsExplorerConfiguration
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(WindowsExplorerConfiguration));

        /// <summary>
        /// The folder to open; it is the host of the entry.
        /// </summary>
        public string Folder { get; set; }

        [XmlIgnore]
        public string Host
        {
            get { return Folder; }
        }

        public bool UseRemote { get; set; }

        public string UserName { get; set; }

        public string Domain { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Reads the settings written by <see cref="ToXml"/>; empty settings when there are none.
        /// </summary>
        public static WindowsExplorerConfiguration FromXml(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return new WindowsExplorerConfiguration();
            }

            using (var reader = new StringReader(xml))
            {
                return (WindowsExplorerConfiguration)Serializer.Deserialize(reader) ?? new WindowsExplorerConfiguration();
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
