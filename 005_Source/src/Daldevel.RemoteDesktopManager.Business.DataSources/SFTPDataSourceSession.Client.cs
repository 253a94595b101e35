using System.Linq;
using System.Threading;
using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class SFTPDataSourceSession
    {
        /// <summary>
        /// Creates the SFTP client the session connects with and hands its events to the session.
        /// </summary>
        public SFTPDataSourceSession()
        {
            authenticationEvent = new AutoResetEvent(false);

            var client = new SftpClient();
            client.Connected += session_OnConnectedToSession;
            client.Disconnected += session_OnDisconnectedFromSession;
            client.PasswordRequested += OnPasswordRequest;
            client.PassphraseRequested += OnSshPassphraseRequest;
            client.ProxyPasswordRequested += OnProxyRequest;
            client.SshServerAuthenticationRequested += OnSshServerAuthenticationRequest;
            session = client;
        }

        /// <summary>
        /// Downloads the data source file into DownloadedItem (null when the file doesn't exist yet).
        /// </summary>
        /// <returns>true; throws when the folder or the file can't be read.</returns>
        public bool GetConnections()
        {
            var file = FindFile(true);
            if (file.Name == null)
            {
                DownloadedItem = null;
                FileModifiedDate = null;
                return true;
            }

            var buffer = new byte[file.Size];
            IsTransferCompleted(WaitForTransferCompletion(((SftpClient)session).Download(m_DestinationFile, buffer), cSaveFileTimeout), true);

            DownloadedItem = buffer;
            FileModifiedDate = file.LastModified;
            return true;
        }

        /// <summary>
        /// Whether the file changed on the server since it was read.
        /// </summary>
        public bool NeedsRefresh()
        {
            if (!_connected)
            {
                return false;
            }

            var file = FindFile();
            return file != null && file.LastModified != FileModifiedDate;
        }

        /// <summary>
        /// The data source file in its folder's listing; an item without name when it isn't there, null when the
        /// folder can't be listed (or throws, when asked to).
        /// </summary>
        private IDaldevelProtocolsResultListItem FindFile(bool throwException = false)
        {
            var listing = WaitForTransferCompletion(((SftpClient)session).List(m_DestinationDirectory));
            if (!IsTransferCompleted(listing, throwException))
            {
                return null;
            }

            return listing.GetList().FirstOrDefault(i => i.Name == FileName) ?? new DaldevelProtocolsResultListItem(null, 0, null);
        }
    }
}
