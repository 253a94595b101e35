/*
 * Keeps a list of connections as one XML file on a WebDAV server and reads and writes it through a
 * single WebDavSession. Initialize must run first: it sets the session's file path, gets a
 * password from the user or from the stored settings, and connects. GetConnections downloads and
 * parses the file into the cached connections array. SaveConnection and DeleteConnection edit a
 * copy of that list, serialize the whole list to UTF-8 XML and upload it again. The cache is
 * replaced only when a download parses or an upload succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Core.Graphics;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Data source settings that are serialized to XML; the Password property is excluded from
    /// serialization, and only its encrypted form in SafePassword is written.
    /// </summary>
    [Serializable, XmlSerializerAssemblyAttribute("Services.XmlSerializers")]
    public class WebDavConnectionDataSource : BaseXmlConnectionDataSource
    {
        /// <summary>
        /// One session is created per instance and used by every download and upload, so its path
        /// and login come from Initialize.
        /// </summary>
        private readonly WebDavSession webDavSession = new WebDavSession();
        /// <summary>
        /// Last list that was downloaded or saved; it stays null until GetConnections parses a file
        /// or SaveConnection succeeds.
        /// </summary>
        private Connection[] connections;
        /// <summary>
        /// Set by Assign to the target data source it copies into.
        /// </summary>
        private WebDavConnectionDataSource webDavConnectionDataSource;

        public WebDavConnectionDataSource()
        {
            WebDavConnection = new WebDavConnection();
        }

        public override DataSourceCategory DataSourceCategory => DataSourceCategory.Session;
        public override DataSourceCategoryDetail DataSourceCategoryDetail => DataSourceCategoryDetail.Session_WebDAV;
        public override DataSourceType DataSourceType => DataSourceType.WebDAV;
        public override DataSourceUsage DataSourceUsage => DataSourceUsage.Read_Write;
        public string Directory { get; set; }
        public string Filename { get; set; }
        public string FileName { get; set; }
        public string Host { get; set; }
        public override bool IsAutoRefreshSupported => true;
        public string KeyName { get; set; }
        public bool LogEnabled { get; set; }
        public string LogPath { get; set; }
        public override OfflineMode OfflineMode => OfflineMode.None;
        public override bool SupportOfflineMode => false;

        [XmlIgnore]
        public string Password
        {
            // An empty or null SafePassword reads as an empty string, so decryption only runs when
            // there is a stored value.
            get => string.IsNullOrEmpty(SafePassword) ? string.Empty : EncryptionService.DecryptBasic(SafePassword, GetEncryptionKey());
            // Clearing the password stores an empty SafePassword rather than an encrypted empty
            // string.
            set => SafePassword = string.IsNullOrEmpty(value)
                                      ? string.Empty
                                      : EncryptionService.EncryptBasic(value, GetEncryptionKey());
        }
        public int Port { get; set; }
        public string SafePassword { get; set; }
        [DefaultValue("")]
        public string ShortFilename { get; set; }
        public override bool SupportMasterKey => true;
        public override string SvgName => SvgNames.WebDav;
        public override string TypeName => BusinessResources.DataSourceType_WebDAV;
        public string Username { get; set; }
        public bool UseSsl { get; set; }
        public int Verbose { get; set; }
        public WebDavConnection WebDavConnection { get; set; }

        public override IImage DashboardImageLarge => ImageResources.SessionWebDavLarge;
        public override IImage ImageLarge => ImageResources.SessionWebDavLarge;
        public override IImage ImageSmall => ImageResources.SessionWebDavSmall;

        /// <summary>
        /// Copies values from this instance onto the given data source, not the other way round; if
        /// the argument is not a WebDavConnectionDataSource, only the base assignment happens.
        /// </summary>
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            this.webDavConnectionDataSource = dataSource as WebDavConnectionDataSource;

            if (this.webDavConnectionDataSource != null)
            {
                this.webDavConnectionDataSource.Name = Name;
                this.webDavConnectionDataSource.WebDavConnection.Host = WebDavConnection.Host;
                this.webDavConnectionDataSource.WebDavConnection.UseSsl = WebDavConnection.UseSsl;
                this.webDavConnectionDataSource.WebDavConnection.UserName = WebDavConnection.UserName;
                // A port of 0 means not set and is replaced by the scheme default: port 0 with
                // UseSsl becomes 443, port 0 without it becomes 80, and 8080 stays 8080.
                this.webDavConnectionDataSource.WebDavConnection.Port = WebDavConnection.Port == 0 ? (WebDavConnection.UseSsl ? 443 : 80) : WebDavConnection.Port;
                this.webDavConnectionDataSource.WebDavConnection.Password = WebDavConnection.Password;
                this.webDavConnectionDataSource.AlwaysAskForPassword = AlwaysAskForPassword;
                this.webDavConnectionDataSource.WebDavConnection.Directory = WebDavConnection.Directory;
                this.webDavConnectionDataSource.Verbose = Verbose;
                this.webDavConnectionDataSource.Filename = Filename;
                this.webDavConnectionDataSource.LogPath = LogPath;
                this.webDavConnectionDataSource.LogEnabled = LogEnabled;
                this.webDavConnectionDataSource.MasterKey = MasterKeyPassword.ToSecureString();
            }
        }

        public override Boolean DeleteConnection(Connection connection)
        {
            // Downloads the list again before deleting, so the deletion works on the server's
            // current file and not on the cache.
            this.connections = GetConnections();

            var indexToRemove = new List<Int32>();
            var connectionsList = connections.ToList();

            foreach (var c in connectionsList)
            {
                var id = -1;

                // Connections are matched only by ID, so every entry with the same ID is marked
                // for removal.
                if (connection.ID == c.ID)
                {
                    id = connectionsList.IndexOf(c);
                }

                if (id != -1)
                {
                    indexToRemove.Add(id);
                }
            }

            for (int i = (0); i < indexToRemove.Count; i += (1))
            {
                connectionsList.RemoveAt(indexToRemove[i]);
            }

            // The whole remaining list is written back as one XML document, and the result of the
            // upload is the return value.
            var xmlConnections = WriteXml(connectionsList.ToArray());

            Byte[] b = Encoding.UTF8.GetBytes(xmlConnections);

            if (webDavSession.SaveConnection(b))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override Connection[] GetConnections()
        {
            // If the download fails, the previously cached array is returned unchanged, and it can
            // be null.
            if (webDavSession.GetConnections())
            {
                try
                {
                    var xml = Encoding.UTF8.GetString(webDavSession.DownloadedItem);
                    // A parse or decode error keeps the previous cache and shows an error message
                    // instead of throwing.
                    this.connections = ReadXml(xml);
                }
                catch (Exception)
                {
                    UIService.ShowErrorMessage(MsgResources.AnErrorOccuredWhileTryingToDownloadTheFilePleaseMakeSureThePathToTheFileExistsAndIsValid, false);
                }
            }

            // The connection manager is marked ready whether or not the download worked.
            ConnectionManager.IsReady = true;

            return this.connections;
        }

        public override Boolean Initialize()
        {
            webDavSession.FileName = Filename;

            SecureString secureString;

            // The user is prompted when the source always asks for a password or none is stored,
            // and the entered password is kept on WebDavConnection.
            if (AlwaysAskForPassword || string.IsNullOrEmpty(WebDavConnection.Password))
            {
                var password = UIService.ShowLoginPassword(Strings.Host + " " + this.WebDavConnection.Host, null);
                this.WebDavConnection.Password = password;
                secureString = password.ToSecureString();
            }
            else
            {
                secureString = this.WebDavConnection.Password.ToSecureString();
            }

            webDavSession.LogPath = LogPath;
            webDavSession.CommandReplyLogEnabled = LogEnabled;
            webDavSession.VerboseLevel = Verbose;
            // The remote file path is built from the configured directory and Filename.
            webDavSession.CompletePath = Daldevel.Utils.FileUtils.Combine(this.WebDavConnection.Directory, Filename);
            var status = webDavSession.Connect(this.WebDavConnection.Host, this.WebDavConnection.Port, this.WebDavConnection.UserName, secureString,
                                               this.WebDavConnection.UseSsl) == CompletionCode.Success;

            if (!status)
            {
                return false;
            }

            // After a successful connect the in-memory password is cleared, unless the source
            // always asks for it. A failed connect leaves it in place.
            if (!AlwaysAskForPassword)
            {
                this.WebDavConnection.Password = string.Empty;
            }

            return true;
        }

        /// <summary>
        /// Works on the cached list without downloading first. A null connection just uploads the
        /// current list again. The result is true or false and never null.
        /// </summary>
        public override Boolean? SaveConnection(Connection connection)
        {
            var list = connections == null ? new List<Connection>() : connections.ToList();
            if (connection != null)
            {
                Update(list, connection);
            }

            var xmlConnections = WriteXml(list.ToArray());

            Byte[] b = Encoding.UTF8.GetBytes(xmlConnections);

            if (webDavSession.SaveConnection(b))
            {
                // The cache is updated only after the upload succeeds, so a failed save leaves the
                // earlier list in place.
                this.connections = list.ToArray();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the fixed key that both Password accessors use for EncryptBasic and
        /// DecryptBasic.
        /// </summary>
        private static String GetEncryptionKey()
        {
            return "<ENCRYPTION_KEY>";
        }

        /// <summary>
        /// Replaces by ID. The first pass removes a WebDAV entry with the same ID, and the second
        /// removes one more entry with that ID of any type. Then the new connection is added at the
        /// end. For example, with [A(id 1, RDP), B(id 2), C(id 1, WebDAV)] and a new connection
        /// with id 1, C is removed, then A is removed, and the result is [B, new].
        /// </summary>
        private void Update(List<Connection> currentList, Connection newConnection)
        {
            var index = -1;
            foreach (Connection c in currentList)
            {
                if (c.ConnectionType == ConnectionType.WebDAV && c.ID == newConnection.ID)
                {
                    // The loop keeps going, so the position kept is the one found for the last
                    // match.
                    index = currentList.IndexOf(c);
                }
            }

            if (index != -1)
            {
                currentList.RemoveAt(index);
            }

            var index1 = -1;

            foreach (Connection c in currentList)
            {
                if (c.ID == newConnection.ID)
                {
                    index1 = currentList.IndexOf(c);
                }
            }

            if (index1 != -1)
            {
                currentList.RemoveAt(index1);
            }

            // The new connection is always appended, so a replaced entry moves to the end of the
            // list.
            currentList.Add(newConnection);
        }
    }
}
