/*
 * Copies the SFTP-related settings of an FTP connection into settable builder properties, then
 * applies them to an SftpClient that it returns. During construction a private key, when one is
 * configured, is written to a temporary file through PrivateKeyManager, and the builder switches
 * to the ServerFile key type pointing at that file. ProtocolConnection() creates a new client and
 * hands it to the overload, which sets the host, credentials, key, verbosity, server command and,
 * only when UseProxy is true, the proxy settings. The properties can be changed between
 * construction and ProtocolConnection, which reads their current values.
 */
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System.IO;

namespace Daldevel.RemoteDesktopManager.DaldevelProtocols.ClientBuilders
{
    public class SftpClientBuilder : BaseClientBuilder
    {
        public SftpClientBuilder(FtpConnection ftpConnection)
        {
            Hostname = ftpConnection.Host;
            Port = ftpConnection.Port;
            this.Username = ftpConnection.UserName;
            Password = ftpConnection.Password;
            this.PrivateKeyType = ftpConnection.PrivateKeyType;
            Data = ftpConnection.PrivateKeyData;

            // With PrivateKeyType.None no temporary file is made, so SshKeyFileName stays null and
            // ProtocolConnection sets no key path.
            if (ftpConnection != null && ftpConnection.PrivateKeyType != PrivateKeyType.None )
            {
                var path = PrivateKeyManager.CreateTemporaryPrivateKeyFile(ftpConnection.PrivateKeyType, ftpConnection.PrivateKeyData, ftpConnection.PrivateKeyFileName);
                if (!string.IsNullOrEmpty(path))
                {

                    // The key type becomes ServerFile only when the returned path exists on disk;
                    // otherwise PrivateKeyType keeps the copied value and SshKeyFileName stays
                    // unset.
                    if (System.IO.File.Exists(path))
                    {
                        this.PrivateKeyType = PrivateKeyType.ServerFile;
                        this.SshKeyFileName = path;
                    }
                }

                this.PrivateKeyPassPhrase = ftpConnection.PrivateKeyPassPhrase;
            }

            UseProxy = ftpConnection.UseProxy;
            this.FtpProxyType = ftpConnection.ProxyType;
            this.PrivateKeyPassPhrase = ftpConnection.PrivateKeyPassPhrase;
            this.ProxyHost = ftpConnection.ProxyUrl;
            this.ProxyPort = ftpConnection.ProxyPort;
            this.ProxyUser = ftpConnection.ProxyUserName;
            this.ProxyPassword = ftpConnection.ProxyPassword;
            this.ServerCommand = ftpConnection.ServerCommand;
            VerboseLevel = (short)ftpConnection.VerboseLevel;
            StartingLocation = ftpConnection.Directory;

        }

        /// <summary>
        /// Delegates to the primary constructor with the connection's FTP settings.
        /// </summary>
        public SftpClientBuilder(Connection connection)
            : this(connection.Ftp)
        {
        }

        public string ServerCommand { get; set; }

        public string Data { get; set; }

        public string FileName { get; set; }

        public FtpProxyType FtpProxyType { get; set; }

        public string Hostname { get; set; }

        public string Password { get; set; }

        public int Port { get; set; }

        public string PrivateKeyPassPhrase { get; set; }

        public PrivateKeyType PrivateKeyType { get; set; }

        public string ProxyHost { get; set; }

        public string ProxyPassword { get; set; }

        public int ProxyPort { get; set; }

        public string ProxyUser { get; set; }

        public string SshKeyFileName { get; set; }

        public string StartingLocation { get; set; }

        public bool UseProxy { get; set; }

        public string Username { get; set; }

        public short VerboseLevel { get; set; }

        /// <summary>
        /// Writes onto the client passed in and returns that same instance, so a caller can
        /// preconfigure or reuse a client.
        /// </summary>
        public IDaldevelProtocolsClient ProtocolConnection(SftpClient sftpClient)
        {
            sftpClient.TransferBufferSize = 1298;
            sftpClient.Host = Hostname;
            sftpClient.Port = Port;
            sftpClient.User = Username;
            // An empty password leaves the client's Password untouched instead of setting an empty
            // secret; the passphrase, server command and proxy password follow the same rule.
            if (!string.IsNullOrEmpty(Password))
            {
                var secret = SecretStringUtils.FromString(Password);
                sftpClient.Password = secret;
            }
            if (!string.IsNullOrEmpty(SshKeyFileName))
            {
                sftpClient.SshKeyPath = SshKeyFileName;
                // The passphrase is applied only inside the key branch, so without a key file it
                // is ignored.
                if (!string.IsNullOrEmpty(PrivateKeyPassPhrase))
                {
                    sftpClient.SshKeyPassword = SecretStringUtils.FromString(PrivateKeyPassPhrase);
                }
            }
            sftpClient.VerboseLevel = VerboseLevel;
            if (!string.IsNullOrEmpty(ServerCommand))
            {
                sftpClient.ServerCommand = ServerCommand;
            }

            // Without a proxy the method returns early and none of the client's proxy properties
            // are assigned.
            if (UseProxy == false)
            {
                return sftpClient;
            }

            sftpClient.ProxyHost = ProxyHost;

            sftpClient.ProxyPort = ProxyPort;
            sftpClient.ProxyUser = ProxyUser;
            if (!string.IsNullOrEmpty(ProxyPassword))
            {
                var secret = SecretStringUtils.FromString(ProxyPassword);
                sftpClient.ProxyPassword = secret;
            }

            // A zero ProxyPort is replaced by a default chosen by proxy type: Socks5 with port 0
            // becomes 1299, while Socks5 with port 8080 keeps 8080. Any other FtpProxyType leaves
            // the client's ProxyType unassigned and keeps the port as given.
            if (this.FtpProxyType == FtpProxyType.HTTP1_1)
            {
                sftpClient.ProxyType = ProxyType.HTTP1_1;
                sftpClient.ProxyPort = sftpClient.ProxyPort == 0 ? 1237 : sftpClient.ProxyPort;
            }
            else if (this.FtpProxyType == FtpProxyType.Socks4)
            {
                sftpClient.ProxyType = ProxyType.Socks4;
                sftpClient.ProxyPort = sftpClient.ProxyPort == 0 ? 1299 : sftpClient.ProxyPort;
            }
            else if (this.FtpProxyType == FtpProxyType.Socks5)
            {
                sftpClient.ProxyType = ProxyType.Socks5;
                sftpClient.ProxyPort = sftpClient.ProxyPort == 0 ? 1299 : sftpClient.ProxyPort;
            }
            else if (this.FtpProxyType == FtpProxyType.Socks4A)
            {
                sftpClient.ProxyType = ProxyType.Socks4A;
                sftpClient.ProxyPort = sftpClient.ProxyPort == 0 ? 1299 : sftpClient.ProxyPort;
            }

            return sftpClient;
        }

        /// <summary>
        /// Each call builds a fresh client, so returned clients do not share state.
        /// </summary>
        public override IDaldevelProtocolsClient ProtocolConnection()
        {
            SftpClient sftpClient = new SftpClient();
            return ProtocolConnection(sftpClient);
        }
    }
}
