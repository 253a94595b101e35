using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Imports and exports the entries: .rdm files (the XML of the entries, encrypted when a master key is given),
    /// CSV, HTML and XML exports, .rdp files, and the data source definitions.
    /// </summary>
    public static class ImportExportManager
    {
        private static readonly List<ISessionImportAddOn> _importAddOns = new List<ISessionImportAddOn>();

        #region RDM files

        /// <summary>
        /// Writes the entries in a .rdm file.
        /// </summary>
        /// <param name="fileName">The file.</param>
        /// <param name="connections">The entries.</param>
        /// <param name="includeCredentials">Keeps the passwords; otherwise they are left out.</param>
        /// <param name="logExport">Writes the export in the log of each entry.</param>
        /// <param name="includeRelated">Adds the credential entries the entries use.</param>
        /// <param name="masterKey">Encrypts the file with this key when given.</param>
        /// <param name="removeAllGroups">Exports the entries without their folders.</param>
        public static void ExportToRDMFile(string fileName, Connection[] connections, bool includeCredentials, bool logExport, bool includeRelated, SecureString masterKey = null, bool removeAllGroups = false)
        {
            var exported = (connections ?? new Connection[0]).Where(c => c != null).ToList();
            if (includeRelated)
            {
                var related = exported
                    .Select(c => CredentialTypeManager.GetInheritedCredentialConnection(c))
                    .Where(c => c != null && exported.All(e => e.ID != c.ID))
                    .GroupBy(c => c.ID)
                    .Select(g => g.First())
                    .ToList();
                exported.AddRange(related);
            }

            var copies = exported.Select(c => c.Clone(true, false)).ToArray();
            foreach (var copy in copies)
            {
                if (!includeCredentials)
                {
                    copy.HostPassword = null;
                    if (copy.Credentials != null)
                    {
                        copy.Credentials.Password = null;
                    }

                    if (copy.RDP != null)
                    {
                        copy.RDP.GatewayPassword = null;
                    }
                }

                if (removeAllGroups)
                {
                    copy.Group = string.Empty;
                }
            }

            var content = SerializationManager.SaveObjectToString(copies);
            var key = ToString(masterKey);
            File.WriteAllText(fileName, string.IsNullOrEmpty(key) ? content : EncryptionManager.EncryptBasic(content, key), new UTF8Encoding(false));

            if (logExport)
            {
                foreach (var connection in exported)
                {
                    LogManager.LogConnectionInformation(connection, "Entry exported to " + Path.GetFileName(fileName));
                }
            }
        }

        /// <summary>
        /// Reads the entries of a .rdm file; the user is asked for the master key of a file written with one.
        /// </summary>
        /// <returns>Null when the user gives no master key or a wrong one.</returns>
        public static Connection[] ReadConnectionsFromRDMFile(string fileName)
        {
            var content = File.ReadAllText(fileName);
            if (!SerializationManager.IsXml(content))
            {
                var masterKey = Kernel.UIService.ShowLoginPassword(UIResources.lblEnterPassword + ": " + Path.GetFileName(fileName), null);
                if (masterKey == null)
                {
                    return null;
                }

                content = Decrypt(content, masterKey);
                if (!SerializationManager.IsXml(content))
                {
                    Kernel.UIService.ShowErrorMessage(UIResources.lblInvalidPassword);
                    return null;
                }
            }

            return SerializationManager.LoadObjectFromString<Connection[]>(content) ?? new Connection[0];
        }

        /// <summary>
        /// Adds the entries of a .rdm file to the current data source, in the folder.
        /// </summary>
        public static ImportResult ImportFromRDMFile(string currentGroup, string fileName, ImportParameter parameters)
        {
            var connections = ReadConnectionsFromRDMFile(fileName);
            return connections == null ? null : ImportFromRDMFile(currentGroup, connections, true, parameters);
        }

        /// <summary>
        /// Adds the entries to the current data source, in the folder; the data source may first prepare them.
        /// </summary>
        public static ImportResult ImportFromRDMFile(string currentGroup, Connection[] connections, bool callBeforeImportFromFile, ImportParameter parameters)
        {
            var dataSource = ConnectionManager.DataSource;
            if (callBeforeImportFromFile)
            {
                connections = dataSource.BeforeImportFromFile(connections);
            }

            foreach (var connection in connections)
            {
                if (!string.IsNullOrEmpty(currentGroup))
                {
                    connection.Group = string.IsNullOrEmpty(connection.Group) ? currentGroup : currentGroup + "\\" + connection.Group;
                }

                ConnectionManager.AddConnection(dataSource, connection, false);
            }

            return new ImportResult { Connections = connections };
        }

        #endregion

        #region Other exports

        public static void ExportConnectionToCsvFile(IEnumerable<Connection> connections, string fileName, string password)
        {
            WriteProtected(fileName, BuildCsv(connections, true), password);
        }

        public static void ExportConnectionToHtmlFile(Connection[] connections, string fileName, string password, bool includePasswords)
        {
            var parameters = new HtmlExportParameters { IncludeConnectionPassword = includePasswords };
            var html = HtmlExportManager.Export((connections ?? new Connection[0]).ToList(), Path.GetFileNameWithoutExtension(fileName), parameters);
            WriteProtected(fileName, html, password);
        }

        public static void ExportConnectionToXmlFile(Connection[] connections, string fileName, string password)
        {
            WriteProtected(fileName, SerializationManager.SaveObjectToString(connections ?? new Connection[0]), password);
        }

        public static void ExportToCsvFile(string fileName, Connection[] connections, bool includeDetails)
        {
            File.WriteAllText(fileName, BuildCsv(connections, includeDetails), new UTF8Encoding(false));
        }

        #endregion

        #region Data sources

        /// <summary>
        /// Writes the definition of the data source (without its entries).
        /// </summary>
        public static void ExportDataSource(string fileName, BaseConnectionDataSource dataSource)
        {
            var serializer = new XmlSerializer(typeof(BaseConnectionDataSource[]), GetDataSourceTypes());
            using (var stream = File.Create(fileName))
            {
                serializer.Serialize(stream, new[] { dataSource });
            }
        }

        public static BaseConnectionDataSource[] ImportDataSource(string fileName)
        {
            var serializer = new XmlSerializer(typeof(BaseConnectionDataSource[]), GetDataSourceTypes());
            using (var stream = File.OpenRead(fileName))
            {
                return (BaseConnectionDataSource[])serializer.Deserialize(stream);
            }
        }

        #endregion

        #region RDP files

        /// <summary>
        /// Reads the host and the user of a .rdp file into the entry.
        /// </summary>
        /// <returns>False when the file has no address.</returns>
        public static bool ImportFromRDPFile(Connection connection, string fileName)
        {
            if (connection == null || string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return false;
            }

            var settings = File.ReadAllLines(fileName)
                .Select(l => l.Split(new[] { ':' }, 3))
                .Where(p => p.Length == 3)
                .GroupBy(p => p[0].Trim(), StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First()[2].Trim(), StringComparer.OrdinalIgnoreCase);

            if (!settings.TryGetValue("full address", out var address) || string.IsNullOrEmpty(address))
            {
                return false;
            }

            connection.Name = Path.GetFileNameWithoutExtension(fileName);
            connection.Host = BusinessHelper.TrimPort(address);
            var port = BusinessHelper.ExtractPort(address, -1);
            if (port > 0)
            {
                connection.HostPort = port;
            }

            if (settings.TryGetValue("username", out var userName))
            {
                connection.HostUserName = DomainManager.TrimDomain(userName);
                var domain = DomainManager.GetDomain(userName);
                if (!string.IsNullOrEmpty(domain))
                {
                    connection.HostDomain = domain;
                }
            }

            if (settings.TryGetValue("domain", out var hostDomain) && !string.IsNullOrEmpty(hostDomain))
            {
                connection.HostDomain = hostDomain;
            }

            return true;
        }

        public static void ExportToRDPFile(Connection connection, string fileName, OpenConnectionMode openConnectionMode)
        {
            File.WriteAllText(fileName, WriteToRDP(connection, openConnectionMode), Encoding.Unicode);
        }

        /// <summary>
        /// The .rdp file of the entry.
        /// </summary>
        public static string WriteToRDP(Connection connection, OpenConnectionMode openConnectionMode)
        {
            if (connection == null)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.AppendLine("full address:s:" + BusinessHelper.AddPortToHost(connection.Host, connection.HostPort));
            if (!string.IsNullOrEmpty(connection.HostUserName))
            {
                sb.AppendLine("username:s:" + connection.HostUserName);
            }

            if (!string.IsNullOrEmpty(connection.HostDomain))
            {
                sb.AppendLine("domain:s:" + connection.HostDomain);
            }

            var console = openConnectionMode == OpenConnectionMode.Console || openConnectionMode == OpenConnectionMode.AdminConsole;
            sb.AppendLine("administrative session:i:" + (console ? "1" : "0"));
            sb.AppendLine("screen mode id:i:2");
            return sb.ToString();
        }

        #endregion

        #region Import

        /// <summary>
        /// Creates document entries in the folder for the files.
        /// </summary>
        public static void ImportOrLinkFiles(IEnumerable<string> fileNames, string currentGroup, ImportParameter parameters)
        {
            if (fileNames == null)
            {
                return;
            }

            foreach (var fileName in fileNames.Where(File.Exists))
            {
                var connection = new Connection
                {
                    ConnectionType = ConnectionType.Document,
                    Name = Path.GetFileName(fileName),
                    Group = currentGroup
                };
                connection.Document.Filename = fileName;
                connection.Document.DocumentDataMode = DocumentDataMode.FromFile;
                connection.Document.DocumentType = DocumentTypeManager.GetDocumentType(fileName)?.ConnectionType ?? DocumentConnectionType.Document;
                ConnectionManager.SaveConnection(DataSourceManager.DataSource, connection);
            }
        }

        /// <summary>
        /// Adds an import add-on; an add-on already registered is replaced.
        /// </summary>
        public static void RegisterAddOn(ISessionImportAddOn addOn, bool isAddOn)
        {
            if (addOn == null)
            {
                return;
            }

            _importAddOns.RemoveAll(a => a.GetType() == addOn.GetType());
            _importAddOns.Add(addOn);
        }

        #endregion

        #region XML helpers

        public static void AddXmlNode(StringBuilder xml, string name, string value, bool ignoreIfEmpty)
        {
            if (ignoreIfEmpty && string.IsNullOrEmpty(value))
            {
                return;
            }

            xml.Append(GetXmlNode(name, value));
        }

        public static string GetXmlNode(string name, string value)
        {
            return "<" + name + ">" + WebUtility.HtmlEncode(value ?? string.Empty) + "</" + name + ">";
        }

        /// <summary>
        /// The entry that already has the computer (by name or address); empty when there is none.
        /// </summary>
        public static string ExistList(string computer, string ip)
        {
            var existing = ConnectionManager.Connections?.FirstOrDefault(c =>
                (!string.IsNullOrEmpty(computer) && string.Equals(c.Host, computer, StringComparison.OrdinalIgnoreCase))
                || (!string.IsNullOrEmpty(ip) && string.Equals(c.Host, ip, StringComparison.OrdinalIgnoreCase)));
            return existing?.Name ?? string.Empty;
        }

        #endregion

        #region Private

        private static string BuildCsv(IEnumerable<Connection> connections, bool includeDetails)
        {
            var sb = new StringBuilder();
            sb.AppendLine(includeDetails ? "Name,Type,Group,Host,UserName,Domain,Description" : "Name,Type,Group,Host");
            foreach (var connection in connections ?? Enumerable.Empty<Connection>())
            {
                var values = new List<string> { connection.Name, connection.ConnectionType.ToString(), connection.Group, connection.Host };
                if (includeDetails)
                {
                    values.AddRange(new[] { connection.HostUserName, connection.HostDomain, connection.Description });
                }

                sb.AppendLine(string.Join(",", values.Select(Quote)));
            }

            return sb.ToString();
        }

        private static Type[] GetDataSourceTypes()
        {
            return typeof(BaseConnectionDataSource).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(BaseConnectionDataSource).IsAssignableFrom(t) && t != typeof(BaseConnectionDataSource) && t.GetConstructor(Type.EmptyTypes) != null)
                .ToArray();
        }

        private static string Quote(string value)
        {
            var text = value ?? string.Empty;
            return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        private static string Decrypt(string content, string key)
        {
            try
            {
                return EncryptionManager.DecryptBasic(content, key);
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException)
            {
                return null;
            }
        }

        private static string ToString(SecureString value)
        {
            return value == null ? null : new NetworkCredential(string.Empty, value).Password;
        }

        /// <summary>
        /// Writes the export, encrypted with the password when one is given.
        /// </summary>
        private static void WriteProtected(string fileName, string content, string password)
        {
            File.WriteAllText(fileName, string.IsNullOrEmpty(password) ? content : EncryptionManager.EncryptBasic(content, password), new UTF8Encoding(false));
        }

        #endregion
    }
}
