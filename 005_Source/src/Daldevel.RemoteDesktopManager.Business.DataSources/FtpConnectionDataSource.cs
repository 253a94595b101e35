using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business.Data;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A data source kept as an XML file on an FTP server (as <see cref="SFTPConnectionDataSource"/> does over SFTP).
    /// </summary>
    [Serializable]
    public class FtpConnectionDataSource : BaseXmlConnectionDataSource
    {
        private const string PasswordKey = "FtpConnectionDataSource";

        private readonly FtpDataSourceSession ftpDataSourceSession = new FtpDataSourceSession();

        public FtpConnectionDataSource()
        {
            FtpConnection = new FtpConnection { Port = 21 };
        }

        public override DataSourceCategory DataSourceCategory => DataSourceCategory.NetworkDrive;

        public override DataSourceType DataSourceType => DataSourceType.Database;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.SystemAndUser;

        public string Filename { get; set; }

        public FtpConnection FtpConnection { get; set; }

        [XmlIgnore]
        public string Password
        {
            get { return string.IsNullOrEmpty(SafePassword) ? string.Empty : EncryptionManager.DecryptBasic(SafePassword, PasswordKey); }
            set { SafePassword = string.IsNullOrEmpty(value) ? string.Empty : EncryptionManager.EncryptBasic(value, PasswordKey); }
        }

        public string SafePassword { get; set; }

        public override bool SupportOfflineMode => false;

        public override string TypeName => "Ftp";

        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            if (dataSource is FtpConnectionDataSource ftp)
            {
                ftp.Filename = Filename;
                ftp.FtpConnection = FtpConnection.Clone();
            }
        }

        public override bool DeleteConnection(Connection connection)
        {
            var connections = GetConnections().Where(c => c.ID != connection.ID).ToArray();
            return ftpDataSourceSession.SaveConnection(Encoding.UTF8.GetBytes(WriteXml(connections)));
        }

        /// <summary>
        /// The entries of the file on the server.
        /// </summary>
        public override Connection[] GetConnections()
        {
            ftpDataSourceSession.GetConnections();
            var content = ftpDataSourceSession.DownloadedItem;
            return content == null ? new Connection[0] : ReadXml(Encoding.UTF8.GetString(content));
        }

        public override bool Initialize()
        {
            ftpDataSourceSession.FilePath = Filename;

            var completionCode = ftpDataSourceSession.Connect(FtpConnection);
            if (ftpDataSourceSession.PasswordPromptCanceled)
            {
                return false;
            }

            if (completionCode != CompletionCode.Complete && completionCode != CompletionCode.Success && completionCode != CompletionCode.Done)
            {
                UIService.ShowMessage(MsgResources.AnErrorOccurredWhileRefreshingTheList + Environment.NewLine + Environment.NewLine + completionCode);
                return false;
            }

            return true;
        }

        public override bool? SaveConnection(Connection connection)
        {
            var connections = new List<Connection>(GetConnections());
            if (connection != null)
            {
                connections.RemoveAll(c => c.ID == connection.ID);
                connections.Add(connection);
            }

            return ftpDataSourceSession.SaveConnection(Encoding.UTF8.GetBytes(WriteXml(connections.ToArray())));
        }
    }
}
