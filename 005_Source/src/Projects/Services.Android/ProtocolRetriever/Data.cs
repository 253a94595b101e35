/*
 * Opens a remote file-transfer session from an FtpConnection, uploads a byte array to a file path,
 * and answers the client's password, passphrase and host-key prompts through dialogs. Connect
 * starts the client and then blocks on mWaitConnectionEvent until one of the directory event
 * handlers records the outcome in mIsConnected and signals it. The home directory captured on
 * connection is the fallback folder for a bare file name, so SaveConnection depends on a prior
 * successful Connect. Uploads are polled until they finish or time out, and the result is reduced
 * to a boolean.
 */
using Android.Accounts;
using Android.App;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.DaldevelProtocols.ClientBuilders;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.IO;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Business.Data
{
    public partial class FtpDataSourceSession
    {
        /// <summary>
        /// Milliseconds Connect waits for a directory event before reporting ConnectionTimeOut.
        /// </summary>
        private const int cConnectionTimeout = 20000;
        /// <summary>
        /// Polling interval in milliseconds; with the default 5000 ms transfer timeout this allows
        /// at most 25 polls.
        /// </summary>
        private const int cPeekTimeout = 200;

        /// <summary>
        /// Reset at the start of each connection attempt and set by either directory event handler.
        /// </summary>
        private readonly AutoResetEvent mWaitConnectionEvent;

        private IDaldevelProtocolsClient mFtpClient;
        private string mHomeDir;
        private string mName;
        private FtpConnection mFtpConnection;
        /// <summary>
        /// Set only by OnHomeDirectoryLoaded and cleared by OnWorkingDirectoryChanged.
        /// </summary>
        private bool mIsConnected;
        private byte[] mDownloadedItem;

        public byte[] DownloadedItem
        {
            get { return mDownloadedItem; }
            set { mDownloadedItem = value; }
        }

        public DateTime? FileModifiedDate { get; private set; }

        public string FileName
        {
            get
            {
                // Cached on first non-empty read, so a later change to FilePath does not change
                // this name.
                if (string.IsNullOrEmpty(mName))
                    mName = Path.GetFileName(FilePath);
                return mName;
            }
        }
        public string FilePath { get; set; }
        public bool PasswordPromptCanceled { get; private set; }

        private string FilePathDirectory
        {
            get
            {
                var filePathDirectory = Path.GetDirectoryName(FilePath);
                // A bare name such as "a.txt" has no directory part, so the home directory from
                // the connection is used instead.
                if (string.IsNullOrEmpty(filePathDirectory))
                    return FileUtils.IncludeTraillingSlash(mHomeDir);

                return FileUtils.IncludeTraillingSlash(filePathDirectory);
            }
        }
        private string RelativeFilePath => Path.Combine(FilePathDirectory, FileName);

        /// <summary>
        /// Connect to an FTP Server
        /// </summary>
        public CompletionCode Connect(FtpConnection ftpConn)
        {
            PasswordPromptCanceled = false;

            // An existing session is not rebuilt; the result depends only on the current internet
            // check.
            if (mIsConnected)
            {
                if (PingManager.HasActiveInternetConnection)
                    return CompletionCode.Complete;

                return CompletionCode.ConnectionTimeOut;
            }

            mFtpConnection = ftpConn;
            var fileTransferProtocolService = new FtpNativeClientBuilder(ftpConn);
            mFtpClient = fileTransferProtocolService.ProtocolConnection((FtpClient)mFtpClient);
            // Cleared before connecting so a signal left over from an earlier attempt cannot end
            // this wait.
            mWaitConnectionEvent.Reset();
            CompletionCode loadConnectionResult = mFtpClient.Connect();

            // PasswordAuthenticationRequired still waits, since the prompt handlers can supply
            // credentials while the connection proceeds.
            if (loadConnectionResult != CompletionCode.Complete &&
                loadConnectionResult != CompletionCode.PasswordAuthenticationRequired)
                return loadConnectionResult;

            // WaitOne returns false when no handler signals within 20 seconds.
            if (!mWaitConnectionEvent.WaitOne(cConnectionTimeout))
                return CompletionCode.ConnectionTimeOut;

            if (mIsConnected)
                return CompletionCode.Complete;

            // The signal came from OnWorkingDirectoryChanged, so the client's own reason is
            // reported when the network is up.
            if (PingManager.IsNetworkAvailable)
                return mFtpClient.DisconnectionReason;

            return CompletionCode.ConnectionTimeOut;
        }

        /// <summary>
        /// Save the Connection
        /// </summary>
        public bool SaveConnection(byte[] byteArray)
        {
            try
            {
                // Any exception from the upload or the wait is logged and turned into false.
                IntPtr transferId = ((FtpClient)mFtpClient).Upload(byteArray, RelativeFilePath);
                IDaldevelProtocolsResult transferResult = WaitTransferToComplete(transferId);
                return AnalyseTransfer(transferResult);
            }
            catch (Exception ex)
            {
                Kernel.LogService.LogSilentError(ex);
                return false;
            }
            finally
            {
                // Runs on success and failure alike, clearing the stored timestamp after every
                // upload attempt.
                FileModifiedDate = null;
            }
        }

        /// <summary>
        /// Elapsed time is counted from the sleeps alone, not the wall clock, and the loop also
        /// stops early if a peek returns null.
        /// </summary>
        IDaldevelProtocolsResult WaitTransferToComplete(IntPtr transferId, int timeout = 5000)
        {
            // A new progress object lets the loop start polling unless that object already reports
            // completion.
            ITransferProgress transferProgress = new FtpClient.TransferProgress();
            var start = 0;

            while (transferProgress != null && !transferProgress.Completed && start < timeout)
            {
                Thread.Sleep(cPeekTimeout);

                var tmp = mFtpClient.PeekTransferProgress(transferId);
                transferProgress = tmp;
                start += cPeekTimeout;
            }

            // Fetched even after a timeout; a null result aborts the transfer and AnalyseTransfer
            // then yields false.
            var result = mFtpClient.GetCompletedTransfer(transferId);

            if (result == null)
                mFtpClient.Abort(transferId);

            return result;
        }

        private SecretString PromptForSecureValue(string aTitle, string aMessage)
        {
            var hr = Kernel.UIService.ShowSecureValuePromptDialog(aTitle, aMessage, out var secretString, true);

            // A canceled dialog records the cancel, drops the session and hands back an empty
            // secret.
            if (hr == Result.Canceled)
            {
                PasswordPromptCanceled = true;
                mFtpClient.Disconnect();
                return SecretStringUtils.FromString(string.Empty);
            }

            return secretString;
        }

        #region Events

        void OnHomeDirectoryLoaded(object sender, EventArgs e)
        {
            // State is stored before Set so that Connect sees it as soon as WaitOne returns.
            mIsConnected = true;
            mHomeDir = mFtpClient.HomeDir;
            mWaitConnectionEvent.Set();
        }

        void OnWorkingDirectoryChanged(object sender, EventArgs e)
        {
            mIsConnected = false;
            // Reset the timestamp
            FileModifiedDate = null;
            mWaitConnectionEvent.Set();
        }

        SecretString OnPassphraseRequested(object sender)
        {
            return PromptForSecureValue(UIResources.gbSshPassphrase, MsgResources.PleaseEnterThePassphrase);
        }

        SecretString OnPasswordRequested(object sender)
        {
            return PromptForSecureValue(UIResources.gbPassword, MsgResources.PleaseEnterThePassword);
        }

        SecretString OnProxyPasswordRequested(object sender)
        {
            string proxyTitle;
            string proxyMessage;

            // Over SSH, the proxy password is asked for as the FTP-over-SSH password.
            if (mFtpConnection.UseFtpOverSsh)
            {
                proxyTitle = UIResources.gbFtpOverSsh;
                proxyMessage = string.Format(MsgResources.PleaseEnterTheXPassword, UIResources.gbFtpOverSsh);
            }
            else
            {
                proxyTitle =
                    UIResources.FrmLoginProxyPassword_WizardTitle;
                proxyMessage = MsgResources.PleaseEnterTheProxyPassword;
            }
            return PromptForSecureValue(proxyTitle, proxyMessage);
        }

        SshServerAuthenticationResponse OnSshServerHostKeyFingerprintRequested(object sender, SshServerAuthenticationCode fingerprintReason, string fingerprint)
        {
            var mr = Kernel.UIService.ShowGenericModalMessageDialog(UIResources.gbNewFingerprint, string.Format(MsgResources.SSHCheckFingerPrintWarning, ((SftpClient)mFtpClient).ProxyHost, fingerprint), DialogType.ButtonsOk, UIResources.butCancel, UIResources.butNo, UIResources.butYes);
            // A canceled dialog drops the connection, FirstUser accepts the key for this session
            // only, and any other result accepts it.
            if (mr != Result.Canceled)
            {
                if (mr == Result.FirstUser)
                    return SshServerAuthenticationResponse.AcceptOnce;
                return SshServerAuthenticationResponse.Accept;
            }
            return SshServerAuthenticationResponse.Drop;
        }

        #endregion

        /// <summary>
        /// Analyze the given result and throw an exception if necessary
        /// </summary>
        private bool AnalyseTransfer(IDaldevelProtocolsResult pResult, bool pThrowException = false)
        {
            // Check general code
            if (pResult != null && pResult.Result == CompletionCode.Complete)
                return true;

            // With pThrowException false, as SaveConnection calls it, any result that is not
            // Complete returns false without an exception.
            if (!mIsConnected && pThrowException)
            {
                throw new NetworkErrorException(MsgResources.UnableToLoadTheData + Environment.NewLine + Environment.NewLine + mFtpClient.DisconnectionReason);
            }

            if (!pThrowException)
                return false;

            var sb = new System.Text.StringBuilder();

            // A missing result is reported as CompletionCode.Error.
            if (pResult == null)
            {
                sb.Append(CompletionCode.Error);
            }
            else
            {
                sb.Append(pResult.Result);

                // FileNotFound adds a hint to check the path.
                if (pResult.Result == CompletionCode.FileNotFound)
                    sb.Append(Environment.NewLine + MsgResources.ErrorTryingToDownloadTheFilePleaseMakeSureThePathExistsAndIsCorrect);
            }

            throw new Exception(MsgResources.UnableToLoadTheData + Environment.NewLine + Environment.NewLine + sb);
        }
    }
}
