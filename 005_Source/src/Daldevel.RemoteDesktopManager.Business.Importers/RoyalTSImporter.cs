using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Daldevel.RemoteDesktopManager.Business.Importers
{
    /// <summary>
    /// Reads the connections of a Royal TS document (.rts, .rtsx, .rtsz: an XML document, gzip compressed or not).
    /// Each Royal...Connection element of a known kind becomes an entry, in the group of its Royal folders.
    /// </summary>
    public static class RoyalTSImporter
    {
        public static Connection[] Import(string path)
        {
            return ImportFromFileContent(ReadText(File.ReadAllBytes(path)));
        }

        public static Connection[] ImportFromFileContent(string content)
        {
            return Read(XDocument.Parse(content));
        }

        /// <summary>
        /// The document's text: a gzip compressed document is decompressed first.
        /// </summary>
        internal static string ReadText(byte[] data)
        {
            if (data.Length > 2 && data[0] == 0x1F && data[1] == 0x8B)
            {
                using (var stream = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }

            using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }

        internal static Connection[] Read(XDocument document)
        {
            var connections = new List<Connection>();

            foreach (var element in document.Descendants().Where(e => e.Name.LocalName.StartsWith("Royal") && e.Name.LocalName.EndsWith("Connection")))
            {
                var connectionType = ToConnectionType(element.Name.LocalName);
                if (connectionType == ConnectionType.None)
                {
                    continue;
                }

                var connection = new Connection
                {
                    ConnectionType = connectionType,
                    Name = Value(element, "Name"),
                    Host = Value(element, "URI") ?? Value(element, "Computer") ?? Value(element, "Host"),
                    Description = Value(element, "Description"),
                    Group = string.Join("\\", element.Ancestors().Where(a => a.Name.LocalName == "RoyalFolder").Reverse().Select(a => Value(a, "Name")))
                };

                if (Guid.TryParse(Value(element, "ID"), out var id))
                {
                    connection.ID = id;
                }

                connections.Add(connection);
            }

            return connections.ToArray();
        }

        private static ConnectionType ToConnectionType(string elementName)
        {
            if (elementName.Contains("RDS") || elementName.Contains("RDP"))
            {
                return ConnectionType.RDPConfigured;
            }

            if (elementName.Contains("SSH"))
            {
                return ConnectionType.SSHShell;
            }

            if (elementName.Contains("VNC"))
            {
                return ConnectionType.VNC;
            }

            if (elementName.Contains("Telnet"))
            {
                return ConnectionType.Telnet;
            }

            if (elementName.Contains("Web"))
            {
                return ConnectionType.WebBrowser;
            }

            return ConnectionType.None;
        }

        private static string Value(XElement element, string name)
        {
            var value = (string)element.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
