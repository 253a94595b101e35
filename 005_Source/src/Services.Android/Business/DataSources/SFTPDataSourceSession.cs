/*
 * Connects to an SFTP server and uploads a byte array to a remote file. Connect builds the client,
 * starts connecting, then blocks on authenticationEvent until the connected or disconnected
 * handler signals it; those handlers set _connected and, on connect, the home directory. The
 * password, passphrase, proxy and fingerprint callbacks show modal dialogs, and cancelling a
 * credential prompt disconnects the session. SaveConnection uploads to a path built from FilePath
 * or the home directory, polls progress for up to 20 seconds and returns success as a bool.
 */
using System;
using System.IO;
using Android.Accounts;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Exception = System.Exception;

using Daldevel.RemoteDesktopManager.DaldevelProtocols.ClientBuilders;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class SFTPDataSourceSession
    {
        /// <summary>
        /// Upload wait limit in milliseconds, passed to WaitForTransferCompletion by
        /// SaveConnection.
        /// </summary>
        private const int cSaveFileTimeout = 20000;
        private const int cSaveFilesleepTime = 200;

        /// <summary>
        /// Connect resets this and then waits on it, so the wait ends only when
        /// session_OnConnectedToSession or session_OnDisconnectedFromSession calls Set.
        /// </summary>
        private readonly AutoResetEvent authenticationEvent;

        private IDaldevelProtocolsClient session;
        /// <summary>
        /// Holds the session home directory, set on connect; it is the destination directory when
        /// FilePath has no directory part.
        /// </summary>
        private string currentDirectory;
        private string _fileName;
        private FtpConnection _ftpCon;
        private bool _connected;
        private byte[] _downloadedItem;

        public byte[] DownloadedItem
        {
            get { return this._downloadedItem; }
            set { this._downloadedItem = value; }
        }

        public DateTime? FileModifiedDate { get; private set; }
        public string FileName
        {
            get
            {
                // The name is cached once it is non-empty, so a later change to FilePath does not
                // change FileName. For example, "/data/conf.rdm" gives "conf.rdm".
                if (string.IsNullOrEmpty(_fileName))
                {
                    _fileName = Path.GetFileName(FilePath);
                }
                return _fileName;
            }
        }

        public string FilePath { get; set; }

        public bool PasswordPromptCanceled { get; private set; }

        private string m_DestinationDirectory
        {
            get
            {
                // For "/data/conf.rdm" this gives "/data", returned with a trailing slash; a bare
                // "conf.rdm" gives an empty directory, so the home directory is used instead.
                var path = Path.GetDirectoryName(FilePath);
                if (String.IsNullOrEmpty(path))
                    return FileUtils.IncludeTraillingSlash(currentDirectory);

                return FileUtils.IncludeTraillingSlash(path);
            }
        }

        private string m_DestinationFile
        {
            get
            {
                return Path.Combine(m_DestinationDirectory, FileName);
            }
        }

        public CompletionCode Connect(FtpConnection ftpCon)
        {
            PasswordPromptCanceled = false;

            // An existing connection is reused rather than rebuilt; only a lost internet
            // connection is reported.
            if (_connected)
            {
                if (!PingManager.HasActiveInternetConnection)
                {
                    return CompletionCode.ServerNotFound;
                }

                return CompletionCode.Ok;
            }

            _ftpCon = ftpCon;

            SftpClientBuilder builder = new SftpClientBuilder(ftpCon);
            session = builder.ProtocolConnection((SftpClient)session);

            // Reset before connecting so a signal left from an earlier connection or disconnection
            // cannot end the wait below at once.
            authenticationEvent.Reset();
            var completionCode = session.Connect();

            // Any code other than success (0) or the authentication-wait code is returned at once,
            // without waiting for a handler.
            if (completionCode != 0 && completionCode != CompletionCode.CustomCodeAuthentificationWait)
            {
                return completionCode;
            }

            // This blocks with no timeout. The prompt callbacks may show their dialogs while it
            // waits.
            authenticationEvent.WaitOne();

            if (_connected)
                return CompletionCode.Ok;

            // A failed connection is reported as ServerNotFound when there is no network;
            // otherwise the session's own disconnection reason is returned.
            if (!PingManager.IsNetworkAvailable)
            {
                return CompletionCode.ServerNotFound;
            }

            return session.DisconnectionReason;
        }

        public bool SaveConnection(byte[] byteArray)
        {
            try
            {
                // The returned token identifies the upload for both progress polling and result
                // collection.
                var transferToken = ((SftpClient)session).Upload(byteArray, m_DestinationFile);

                var completedTransfer = WaitForTransferCompletion(transferToken, cSaveFileTimeout);

                // Passing false makes a failed or unfinished transfer return false instead of
                // throwing.
                return IsTransferCompleted(completedTransfer, false);
            }
            catch (Exception ex)
            {
                LogService.LogSilentError(ex);
                return false;
            }
            finally
            {
                // Cleared whether the upload succeeded, failed or threw.
                FileModifiedDate = null;
            }
        }

        private SecretString GetValue(string title, string message)
        {
            SecretString value;
            var result = UIService.ShowSecureValuePromptDialog(title, message, out value, true);

            if (result != Android.App.Result.Canceled)
            {
                return value;
            }

            // Cancelling flags the prompt as cancelled, disconnects, and returns an empty secret
            // to the caller.
            PasswordPromptCanceled = true;
            session.Disconnect();

            return SecretStringUtils.FromString(string.Empty);
        }

        private IDaldevelProtocolsResult WaitForTransferCompletion(IntPtr transferToken, int cTimeoutMs = 5000)
        {
            ITransferProgress lastTransferInfo = new TransferProgress();
            const int cTimeoutDelayMs = 100;
            int waitTimeMs = 0;

            // Polls every 100 ms until the progress is null, reports completion, or the time limit
            // is reached. With the 20000 ms save limit this makes at most 200 polls.
            while (lastTransferInfo != null && !lastTransferInfo.Completed && waitTimeMs < cTimeoutMs)
            {
                Thread.Sleep(cTimeoutDelayMs);
                lastTransferInfo = session.PeekTransferProgress(transferToken);
                waitTimeMs += cTimeoutDelayMs;
            }

            // The result is fetched even after a timeout. A null result means the transfer is not
            // finished, so it is aborted.
            IDaldevelProtocolsResult completedTransfer = session.GetCompletedTransfer(transferToken);

            //Abort the transfer if something gone wrong, we'll have a leak
            if (completedTransfer == null)
            {
                session.Abort(transferToken);
            }
            return completedTransfer;
        }


        private void session_OnConnectedToSession(object sender, EventArgs e)
        {
            // Setting the flag before Set lets Connect see _connected as true once its wait ends.
            _connected = true;

            currentDirectory = session.HomeDir;
            authenticationEvent.Set();
        }

        private void session_OnDisconnectedFromSession(object sender, EventArgs e)
        {
            // Connect checks this flag after the wait to tell a failed connection from a
            // successful one.
            _connected = false;

            FileModifiedDate = null;
            authenticationEvent.Set();
        }

        private SecretString OnSshPassphraseRequest(object sender)
        {
            return GetValue(UIResources.gbSshPassphrase, MsgResources.PleaseEnterThePassphrase);
        }

        private SecretString OnPasswordRequest(object sender)
        {
            return GetValue(UIResources.gbPassword, MsgResources.PleaseEnterThePassword);
        }

        private SecretString OnProxyRequest(object sender)
        {
            var caption = UIResources.FrmLoginProxyPassword_WizardTitle;
            var message = MsgResources.PleaseEnterTheProxyPassword;

            if (_ftpCon.UseFtpOverSsh)
            {
                caption = UIResources.gbFtpOverSsh;
                message = string.Format(MsgResources.PleaseEnterTheXPassword, UIResources.gbFtpOverSsh);
            }
            return GetValue(caption, message);
        }

        private SshServerAuthenticationResponse OnSshServerAuthenticationRequest(object sender, SshServerAuthenticationCode Code, string fingerPrint)
        {
            // Shows the host and fingerprint with three buttons. A Canceled result refuses the
            // connection, FirstUser maps to Ask, and any other result continues.
            Android.App.Result result = UIService.ShowGenericModalMessageDialog(UIResources.gbNewFingerprint, string.Format(MsgResources.SSHCheckFingerPrintWarning, ((SftpClient)session).Host, fingerPrint), DialogType.Question, new string[] { UIResources.butCancel, UIResources.butNo, UIResources.butYes });
            if (result == Android.App.Result.Canceled)
                return SshServerAuthenticationResponse.DoNotConnect;

            if (result == Android.App.Result.FirstUser)
                return SshServerAuthenticationResponse.Ask;

            return SshServerAuthenticationResponse.Continue;
        }

        private bool IsTransferCompleted(IDaldevelProtocolsResult transferResult, bool bThrowException = false)
        {
            if (transferResult != null && transferResult.Result == CompletionCode.Ok)
                return true;

            // When the session has dropped, the failure is raised as a NetworkErrorException that
            // carries the session's disconnection reason.
            if (!_connected && bThrowException)
                throw new NetworkErrorException(MsgResources.UnableToLoadTheData + Environment.NewLine + Environment.NewLine + session.DisconnectionReason);

            // Any other failure returns false unless the caller asked for an exception.
            if (!bThrowException)
                return false;

            var exceptionDetails = string.Empty;
            // A null result has no code of its own, so the unknown-result code is reported in its
            // place.
            if (transferResult == null)
            {
                exceptionDetails += CompletionCode.CustomCodeUnknownResult;
            }
            else
            {
                exceptionDetails += transferResult.Result;

                // A 550 code gets an extra hint asking the user to check the file path.
                if (transferResult.Result == CompletionCode.FtpRnfrCmd_550)
                {
                    exceptionDetails += Environment.NewLine + MsgResources.ErrorTryingToDownloadTheFilePleaseMakeSureThePathExistsAndIsCorrect;
                }
            }

            throw new Exception(MsgResources.UnableToLoadTheData + Environment.NewLine + Environment.NewLine + exceptionDetails);
        }
    }
}
