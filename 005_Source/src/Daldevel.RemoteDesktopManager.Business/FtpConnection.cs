namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The FTP/SFTP/TFTP settings of a <see cref="Connection"/> or of an SFTP data source.
    /// </summary>
    public class FtpConnection : PrivateKeyConnection
    {
        public FtpApplication Application { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool AlwaysAskForPassword { get; set; }

        public string Directory { get; set; }

        public string LocalPath { get; set; }

        public bool ShowLocalFiles { get; set; }

        public bool PassiveMode { get; set; }

        public FtpTransferType TransferType { get; set; }

        public string ServerCommand { get; set; }

        #region Security

        public FtpSecurityType SecurityType { get; set; }

        public bool SSL { get; set; }

        public bool TLS { get; set; }

        public bool SecureTransfers { get; set; }

        public bool ClearCommandChannel { get; set; }

        #endregion

        #region FTP over SSH

        public bool UseFtpOverSsh { get; set; }

        public string FtpSshHost { get; set; }

        public int FtpSshPort { get; set; }

        public string FtpSshUserName { get; set; }

        public string FtpSshPassword { get; set; }

        #endregion

        #region Proxy

        public bool UseProxy { get; set; }

        public FtpProxyType ProxyType { get; set; }

        public string ProxyUrl { get; set; }

        public int ProxyPort { get; set; }

        public string ProxyUserName { get; set; }

        public string ProxyPassword { get; set; }

        #endregion

        #region Logs

        public bool LogToFile { get; set; }

        public string LogPath { get; set; }

        public bool CommandReplyLogEnabled { get; set; }

        public int VerboseLevel { get; set; }

        #endregion

        public FtpConnection Clone()
        {
            return (FtpConnection)MemberwiseClone();
        }
    }
}
