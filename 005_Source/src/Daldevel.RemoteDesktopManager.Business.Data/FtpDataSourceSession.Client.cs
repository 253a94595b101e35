using System.Linq;
using System.Threading;
using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager.Business.Data
{
    public partial class FtpDataSourceSession
    {
        /// <summary>
        /// Creates the FTP client the session connects with and hands its events to the session.
        /// </summary>
        public FtpDataSourceSession()
        {
            mWaitConnectionEvent = new AutoResetEvent(false);

            var client = new FtpClient();
            client.Connected += OnHomeDirectoryLoaded;
            client.Disconnected += OnWorkingDirectoryChanged;
            client.PasswordRequested += OnPasswordRequested;
            client.PassphraseRequested += OnPassphraseRequested;
            client.ProxyPasswordRequested += OnProxyPasswordRequested;
            mFtpClient = client;
        }

        /// <summary>
        /// Downloads the data source file into DownloadedItem (null when the file doesn't exist yet); throws when the
        /// folder or the file can't be read.
        /// </summary>
        public void GetConnections()
        {
            var listing = WaitTransferToComplete(((FtpClient)mFtpClient).List(FilePathDirectory));
            AnalyseTransfer(listing, true);

            var file = listing.GetList().FirstOrDefault(i => i.Name == FileName);
            DownloadedItem = null;
            if (file != null)
            {
                var buffer = new byte[file.Size];
                AnalyseTransfer(WaitTransferToComplete(((FtpClient)mFtpClient).Download(RelativeFilePath, buffer)), true);
                DownloadedItem = buffer;
            }

            FileModifiedDate = file?.LastModified;
        }
    }
}
