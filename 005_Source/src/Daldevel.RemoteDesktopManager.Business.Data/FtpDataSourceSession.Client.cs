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
    }
}
