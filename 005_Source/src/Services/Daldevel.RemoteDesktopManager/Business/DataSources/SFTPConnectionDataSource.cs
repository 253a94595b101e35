/*
 * Keeps a connection list in a file on an SFTP server. A session object connects with
 * FtpConnection and Filename, downloads the file, and parses its UTF-8 bytes as XML into the
 * cached connections array. After each save or delete, the whole list is rewritten as XML and
 * uploaded. Initialize must run first so the session has its file path and connection. The
 * password is held only in encrypted form in SafePassword, and the session decides auto-refresh
 * unless the source is offline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Android.Accounts;
using Core;
using Core.Graphics;
using Daldevel.Protocols;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [XmlSerializerAssembly("Services.XmlSerializers")]
    [Serializable]
    public class SFTPConnectionDataSource : BaseXmlConnectionDataSource
    {
        private static string MasterKey => "MASTER_KEY_PLACEHOLDER";

        public override string SvgName => SvgNames.SFtp;

        /// <summary>
        /// Last list parsed from the remote file; GetConnections returns it unchanged when a
        /// download does not succeed, and DeleteConnection starts from it.
        /// </summary>
        private Connection[] connections;

        /// <summary>
        /// One session shared by every method here; it holds the file path, the connection state
        /// and the last downloaded bytes.
        /// </summary>
        private readonly SFTPDataSourceSession sftpDataSourceSession = new SFTPDataSourceSession();

        public SFTPConnectionDataSource()
        {
            // Port 22 is the standard SSH/SFTP port.
            FtpConnection = new FtpConnection {Port = 22};
            AutoRefreshInterval = 30;
        }

        public override IImage DashboardImageLarge => ImageResources.DashboardSFtpLarge;

        public override DataSourceCategory DataSourceCategory => DataSourceCategory.NetworkDrive;

        public override DataSourceType DataSourceType => DataSourceType.Database;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.SystemAndUser;

        public string Filename { get; set; }

        public FtpConnection FtpConnection { get; set; }

        public override IImage ImageLarge => ImageResources.DataSourceSFtpLarge;

        public override IImage ImageSmall => ImageResources.DataSourceSFtpSmall;

        /// <summary>
        /// Not serialized. Reading decrypts SafePassword with MasterKey and writing encrypts into
        /// it, so only the encrypted form goes into the XML. Null or empty maps to an empty string
        /// in both directions without calling the encryption manager.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get
            {
                return string.IsNullOrEmpty(SafePassword) ? string.Empty : EncryptionManager.DecryptBasic(SafePassword, MasterKey);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    SafePassword = string.Empty;
                else
                    SafePassword = EncryptionManager.EncryptBasic(value, MasterKey);
            }
        }

        public string Path { get; set; }

        public string SafePassword { get; set; }

        public override bool SupportMasterKey => true;

        public override bool SupportOfflineMode => false;

        public override string TypeName => "SFtp";

        public override bool NeedsAutoRefresh
        {
            get
            {
                // An offline source never asks the session, so no refresh is requested.
                if (IsOffline)
                    return false;

                return sftpDataSourceSession.NeedsRefresh();
            }
        }

        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            // Copies this instance's file name, path and a clone of its FTP connection onto the
            // given source when that source is also SFTP; the clone keeps the two from sharing one
            // FtpConnection object.
            if (dataSource is SFTPConnectionDataSource data1)
            {
                data1.Filename = Filename;
                data1.Path = Path;
                data1.FtpConnection = FtpConnection.Clone();
            }
        }

        public override bool DeleteConnection(Connection connection)
        {
            // Works on a copy of the cached list: every entry with the same ID is dropped and the
            // rest are uploaded as UTF-8 XML. The cache is reloaded from the server only after a
            // successful upload.
            var myConnections = connections.ToList();

            myConnections.RemoveAll(c => c.ID == connection.ID);

            var buffer = Encoding.UTF8.GetBytes(WriteXml(myConnections.ToArray()));

            if (!sftpDataSourceSession.SaveConnection(buffer)) return false;

            connections = GetConnections();
            return true;
        }

        public override Connection[] GetConnections()
        {
            // A successful download with no bytes returns an empty array and leaves the cache as
            // it was.
            if (sftpDataSourceSession.GetConnections())
            {
                if (sftpDataSourceSession.DownloadedItem == null)
                {
                    return new Connection[0];
                }

                var content = Encoding.UTF8.GetString(sftpDataSourceSession.DownloadedItem);
                connections = ReadXml(content);
            }

            return connections;
        }

        public override DataSourceSettings GetDataSourceSettings()
        {
            if (!PingManager.HasActiveInternetConnection)
                throw new Exception(MsgResources.NetworkIsUnreachable);

            return base.GetDataSourceSettings();
        }

        public override bool Initialize()
        {
            // The file path must be set before Connect so the session targets the right remote
            // file.
            sftpDataSourceSession.FilePath = Filename;

            CompletionCode completionCode = sftpDataSourceSession.Connect(FtpConnection);

            // A cancelled password prompt returns false before the completion code is checked.
            // Done and Success both return true, PermissionDenied throws, and any other code is
            // shown to the user, with its name appended, and returns false.
            if (sftpDataSourceSession.PasswordPromptCanceled)
                return false;

            if (completionCode == CompletionCode.Done)
                return true;

            if (completionCode == CompletionCode.PermissionDenied)
                throw new NetworkErrorException("Authentication required.");

            if (completionCode != CompletionCode.Success)
            {
                UIService.ShowMessage(MsgResources.AnErrorOccurredWhileRefreshingTheList + Environment.NewLine + Environment.NewLine + completionCode);
                return false;
            }

            return true;
        }

        public override bool? SaveConnection(Connection connection)
        {
            // Reloads from the server first so entries saved elsewhere are kept; a null connection
            // still uploads the current list unchanged.
            connections = GetConnections();
            var myConnections = connections.ToList();

            if (connection != null)
            {
                AddOrUpdateConnection(myConnections, connection);
            }

            var xml = WriteXml(myConnections.ToArray());

            var buffer = Encoding.UTF8.GetBytes(xml);

            if (!sftpDataSourceSession.SaveConnection(buffer)) return false;

            return true;
        }

        /// <summary>
        /// Drops the equal instance, then the last VideoRecording entry (only when conn is one),
        /// then the last entry sharing conn's ID, and appends conn. Example: [A id1, V video, B
        /// id2] saving video W id3 gives [A, B, W], so a single recording stays.
        /// </summary>
        private void AddOrUpdateConnection(List<Connection> conns, Connection conn)
        {
            int videoIndex = -1;
            int myIndex = -1;

            conns.Remove(conn);

            if (conn.ConnectionType == ConnectionType.VideoRecording)
            {
                foreach (var c in conns)
                {
                    if (c.ConnectionType == ConnectionType.VideoRecording)
                    {
                        videoIndex = conns.IndexOf(c);
                    }
                }
            }

            if (videoIndex != -1)
            {
                conns.RemoveAt(videoIndex);
            }

            foreach (var c in conns)
            {
                if (c.ID == conn.ID)
                {
                    myIndex = conns.IndexOf(c);
                }
            }

            if (myIndex != -1)
            {
                conns.RemoveAt(myIndex);
            }

            conns.Add(conn);
        }
    }
}
