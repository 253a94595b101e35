/*
 * Builds a configured TFTP protocol client from a stored FTP connection's settings. The
 * constructors copy the connection's fields into properties, and the Connection overload passes
 * its Ftp settings on to the FtpConnection constructor. ProtocolConnection then either creates a
 * new TftpClient or fills one supplied by the caller, setting host, port, command-reply logging
 * and verbosity. It returns that client as the common protocol-client interface.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Protocols;


namespace Services.Android.DaldevelProtocols.ClientBuilders
{
    public class TFTPNativeClientBuilder : BaseClientBuilder
    {
        string host;
        string localPath;
        string logPath;
        bool logToFile;
        int port;
        bool showLocalFiles;
        bool showLogs;
        int verbose;

        public TFTPNativeClientBuilder(FtpConnection ftpConnection)
        {
            Host = ftpConnection.Host;
            LocalPath = ftpConnection.LocalPath;
            LogPath = ftpConnection.LogPath;
            LogToFile = ftpConnection.LogToFile;
            Port = ftpConnection.Port;
            ShowLocalFiles = ftpConnection.ShowLocalFiles;
            // ShowLogs takes the connection's command-reply logging flag, which ProtocolConnection
            // hands back to the client as IsCommandReplyLogEnabled.
            ShowLogs = ftpConnection.CommandReplyLogEnabled;
            Verbose = ftpConnection.VerboseLevel;
        }

        public TFTPNativeClientBuilder(Connection connection) : this(connection.Ftp)
        {
        }


        public string Host
        {
            get { return host; }
            set { host = value; }
        }

        public string LocalPath
        {
            get { return localPath; }
            set { localPath = value; }
        }

        public string LogPath
        {
            get { return logPath; }
            set { logPath = value; }
        }

        public bool LogToFile
        {
            get { return logToFile; }
            set { logToFile = value; }
        }

        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        public bool ShowLocalFiles
        {
            get { return showLocalFiles; }
            set { showLocalFiles = value; }
        }

        public bool ShowLogs
        {
            get { return showLogs; }
            set { showLogs = value; }
        }

        public int Verbose
        {
            get { return verbose; }
            set { verbose = value; }
        }

        /// <summary>
        /// Overwrites only host, port, logging flag and verbosity on the given client, then returns
        /// that same instance. Any other settings the caller put on it stay in place.
        /// </summary>
        public IDaldevelProtocolsClient ProtocolConnection(TftpClient tftpClient)
        {
            // Init
            tftpClient.Host = this.Host;

            //FTP
            tftpClient.Port = this.Port;
            tftpClient.IsCommandReplyLogEnabled = this.ShowLogs;
            // VerboseLevel is a short, so the int setting is narrowed here.
            tftpClient.VerboseLevel = (short)this.Verbose;
            return tftpClient;
        }

        public override IDaldevelProtocolsClient ProtocolConnection()
        {
            var tftpClient = new TftpClient();
            return ProtocolConnection(tftpClient);
        }
    }


}
