/*
 * Wraps a WebDav client to connect to a server and upload a byte array to a path built from a
 * directory name and a slash-separated file path. Connect sets the client's host, port, SSL flag
 * and credentials, starts the connection, then waits up to 1.5 seconds for
 * HandleClientUploadCompleted to set the connected flag and signal the shared wait handle.
 * SaveConnection uploads to CompletePath, polls the transfer until it completes or times out, and
 * turns the outcome into a bool. DirectoryName must be set before CompleteDirectories, because
 * that setter reads it to build CompletePath.
 */
using System;
using System.Linq;
using System.Threading;
using Daldevel.Protocols;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class WebDavHelper
    {
        private readonly WebDavClient _web;
        private readonly AutoResetEvent _signal;
        private bool _isConnected;

        private string _path;
        public string CompleteDirectories
        {
            get => _path;
            set
            {
                // FileName is the last '/'-separated segment of the value, so "a/b/c.xml" gives
                // "c.xml".
                this.FileName = this.SplitUlrNameToPath(value).Last();
                // Keeps every segment but the last, each followed by a slash, so "a/b/c.xml" gives
                // "a/b/".
                this._path = this.MergePath(SplitUlrNameToPath(value, true));
                // Joins DirectoryName, the folder part and FileName with '/' as separator, so
                // DirectoryName must already be set.
                this.CompletePath = FileUtils.Combine(this.DirectoryName, FileUtils.Combine(this._path, this.FileName, "/"), "/");
            }
        }

        private string _completFilePath;
        public string CompletePath
        {
            get => this._completFilePath;
            set => this._completFilePath = value;
        }

        private string _directoryName;
        public string DirectoryName
        {
            get => this._directoryName;
            set
            {
                // Substring(0, 1) throws on null or empty input, so the value must have at least
                // one character; "data" is stored as "/data/".
                if (value.Substring(0, 1) == @"/")
                {
                    this._directoryName = value;
                }
                else
                {
                    this._directoryName = @"/" + value;
                }

                if (!this._directoryName.EndsWith("/"))
                {
                    this._directoryName += "/";
                }
            }
        }

        private byte[] _downloadedItem;
        public byte[] DownloadedItem
        {
            get => this._downloadedItem;
            set => this._downloadedItem = value;
        }

        private DateTime? _fileModifiedDate;

        public DateTime? FileModifiedDate
        {
            get => this._fileModifiedDate;
            private set => this._fileModifiedDate = value;
        }

        private string _fileName;

        public string FileName
        {
            get => this._fileName;
            set => this._fileName = value;
        }

        public CompletionCode Connect(string host, int port, bool useSSL, string username, Daldevel.Protocols.SecretString password)
        {
            // When already connected, no reconnect is attempted and only internet availability is
            // checked.
            if (!this._isConnected)
            {
                _web.Host = host;
                _web.UseSsl = useSSL;
                _web.Port = port;
                _web.Password = password;
                _web.User = username;
                var result = _web.Connect();
                if (result != CompletionCode.Success)
                {
                    return result;
                }
                // The wait's return value is ignored; the connected flag read next decides the
                // outcome, so a late signal still counts as a failed connect.
                _signal.WaitOne(1500);
                if (this._isConnected)
                {
                    return CompletionCode.Success;
                }
                // With a network available, the client's own disconnection reason is reported;
                // otherwise ReferenceNotFound.
                return PingManager.IsNetworkAvailable ? _web.DisconnectionReason : CompletionCode.ReferenceNotFound;
            }
            if (!PingManager.HasActiveInternetConnection)
            {
                return CompletionCode.ReferenceNotFound;
            }
            return CompletionCode.Success;
        }

        public bool SaveConnection(byte[] byteArray)
        {
            try
            {
                // The upload returns a transfer id that is polled for completion below.
                var id = _web.Upload(byteArray, this.CompletePath);
                var result = this.GetCompletedTransfer(id);
                return this.HandleResult(result);
            }
            catch (Exception ex)
            {
                LogService.LogSilentError(ex);
                return false;
            }
            finally
            {
                // Runs on success, failure and exception alike, so the modified date is cleared
                // after every save attempt.
                this.FileModifiedDate = null;
            }
        }

        private string MergePath(string[] pathArray)
        {
            string path = string.Empty;
            for (int i = 0; i < pathArray.Length; i++)
            {
                // Each segment gets a trailing slash, so an empty array yields an empty string.
                path += $"{pathArray[i]}/";
            }

            return path;
        }

        private string[] SplitUlrNameToPath(string url, bool removeLastName = false)
        {
            var pathArr = url.Split('/');

            //remove file it self in the path
            if (removeLastName)
            {
                // Split always returns at least one element, so dropping the last one never goes
                // negative.
                return pathArr.Take(pathArr.Length - 1).ToArray();
            }

            return pathArr;

        }

        private IDaldevelProtocolsResult GetCompletedTransfer(IntPtr id, int timeoutMs = 5000)
        {
            ITransferProgress transferResult = new TransferProgress();
            int totalWaitTimeMs = 0;

            // Sleeps before the first poll; with the default 5000 ms the loop polls at 1377, 2754,
            // 4131 and 5508 ms, then stops, so at most four polls.
            do
            {
                System.Threading.Thread.Sleep(1377);
                transferResult = _web.PeekTransferProgress(id);
                totalWaitTimeMs += 1377;
            }
            while (transferResult is { Completed: false } && totalWaitTimeMs < timeoutMs);

            var result = this._web.GetCompletedTransfer(id);

            // When no completed result is returned, the transfer is aborted by its id before null
            // is passed on.
            if (result == null)
            {
                this._web.Abort(id);
            }
            return result;
        }

        private void HandleClientUploadCompleted(object sender, EventArgs e)
        {
            this._isConnected = true;
            this._signal.Set();
        }

        private void HandleClientDisconnected(object sender, EventArgs e)
        {
            this._isConnected = false;
            this.FileModifiedDate = null;
        }

        private bool HandleResult(IDaldevelProtocolsResult result, bool displayError = false)
        {
            if (result == null || result.Result != CompletionCode.Success)
            {
                // With displayError set, a lost connection raises a network error carrying the
                // disconnection reason instead of the general message.
                if (!this._isConnected && displayError)
                {
                    throw new Android.Accounts.NetworkErrorException(Properties.MsgResources.UnableToLoadTheData + Environment.NewLine + Environment.NewLine + _web.DisconnectionReason.ToString());
                }

                // SaveConnection uses the default, so any failure there returns false rather than
                // throwing.
                if (!displayError)
                {
                    return false;
                }

                var errorMessage = "";
                if (result != null)
                {
                    errorMessage += result.Result.ToString();

                    // A missing file adds a hint about checking the path to the result code.
                    if (result.Result == CompletionCode.FileNotFound)
                    {
                        errorMessage += Environment.NewLine +
                                        Properties.MsgResources.ErrorTryingToDownloadTheFilePleaseMakeSureThePathExistsAndIsCorrect;
                    }
                }
                else
                {
                    // A null result is reported as Failure.
                    errorMessage += CompletionCode.Failure.ToString();
                }

                throw new Exception(Properties.MsgResources.UnableToLoadTheData + Environment.NewLine + Environment.NewLine + errorMessage);
            }

            return true;
        }
    }
}
