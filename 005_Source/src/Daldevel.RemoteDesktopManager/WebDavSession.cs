/*
 * Turns the event-driven WebDavClient into blocking calls: each public operation starts a client
 * request, then waits with a timeout on an AutoResetEvent that a callback sets. CompletePath and
 * FileName must be set before Connect, which subscribes the callbacks. GetConnections then lists
 * the folder, and CompleteCallback either downloads the named file into DownloadedItem or uploads
 * a header file when it is missing. SaveConnection uploads bytes to the same path and waits for
 * that specific transfer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Security;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
    public class WebDavSession
    {
        private readonly WebDavClient _webDavClient;
        private readonly AutoResetEvent _waitConnect;
        private readonly AutoResetEvent _waitGetDirectoryList;
        private readonly AutoResetEvent _waitSaveConnections;
        private readonly AutoResetEvent _waitGetExportedData;
        private string _completePath;
        private string _fileName;
        /// <summary>
        /// Set true by CompleteCallback whenever a listing succeeds, whether or not FileName was
        /// among the entries.
        /// </summary>
        private bool _fileExists;
        private bool _commandReplyLogEnabled;
        private string _currentPath;
        private byte[] _downloadedItem;
        private string _logPath;
        private int _verboseLevel;
        /// <summary>
        /// Handle of the pending SaveConnection upload; CompleteCallback matches completed transfer
        /// Ids against it.
        /// </summary>
        private IntPtr _saveTransfer;
        private bool _saveSucceeded;


        #region Properties

        public bool CommandReplyLogEnabled
        {
            get { return _commandReplyLogEnabled; }
            set { _commandReplyLogEnabled = value; }
        }

        public string CompletePath
        {
            get { return _completePath; }
            // Keeps every segment before the last slash, drops the final one, then adds a leading
            // slash. An empty value splits into one segment, the loop runs zero times, and the
            // result is "/"; a null value throws on Split.
            set
            {
                _completePath = string.Empty;

                // Can't use Path.Combine, because the connection string may contain double slashes.
                var paths = value.Split('/');
                for (var i = 0; i < paths.Length - 1; i = i + 1)
                {
                    _completePath = FileUtils.Combine(_completePath, paths[i]);
                }
                _completePath = "/" + _completePath;
            }
        }

        public string CurrentPath
        {
            get { return _currentPath; }
            set { _currentPath = value; }
        }

        public byte[] DownloadedItem
        {
            get { return _downloadedItem; }
            set { _downloadedItem = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _fileName = string.Empty;
                }
                else
                {
                    // Only the part after the last directory separator is kept, so "a/b/c.txt"
                    // becomes "c.txt".
                    _fileName = System.IO.Path.GetFileName(value);
                }
            }
        }





        public string LogPath
        {
            get { return _logPath; }
            set { _logPath = value; }
        }

        public int VerboseLevel
        {
            get { return _verboseLevel; }
            set { _verboseLevel = value; }
        }

        #endregion

        #region Connections

        public CompletionCode Connect(string host, int port, string username, System.Security.SecureString password, bool useSsl = false)
        {
            var resourcePath = CompletePath;
            var callbackData = new byte[] { };

            var result = CompletionCode.Error;
            DownloadedItem = callbackData;

            if (_webDavClient.State == ConnectionState.Connected)
                return CompletionCode.Success;

            _webDavClient.Host = host;
            _webDavClient.Port = port;
            _webDavClient.User = username;
            _webDavClient.Password = password.ToSecretString();
            _webDavClient.UseSsl = useSsl;

            // Only the client's ResourcePath gets the trailing slash; CompletePath itself is left
            // unchanged.
            if (!resourcePath.EndsWith('/'))
                resourcePath += "/";

            _webDavClient.ResourcePath = resourcePath;

            _webDavClient.SslCertificateVerify += SslCertificateVerify;
            _webDavClient.Connected += WaitConnectCallback;
            _webDavClient.Completed += CompleteCallback;
            

            if (CommandReplyLogEnabled)
            {
                _webDavClient.IsCommandReplyLogEnabled = CommandReplyLogEnabled;
                _webDavClient.VerboseLevel = (short)VerboseLevel;
                // The log handler is attached only when logging is on at connect time; ClientLog
                // still checks the flag and LogPath on every message.
                _webDavClient.Log += ClientLog;
            }

            try
            {
                result = _webDavClient.Connect();
            }
            catch (Exception ex)
            {
                // A thrown exception leaves result at Error and is only written to the console.
                Console.WriteLine("Connecting failed: " + ex);
            }

            // Waits up to 1291 milliseconds for the Connected event; the client state then decides
            // failure, so a connection not finished by then reports NotConnected whatever Connect
            // returned.
            _waitConnect.WaitOne(1291);
            if (_webDavClient.State != ConnectionState.Connected)
            {
                result = CompletionCode.NotConnected;
            }

            return result;
        }

        public bool GetConnections()
        {
            _fileExists = false;

            try
            {
                // When not connected, no listing is sent, nothing sets the event, and the call
                // returns false after the timeout.
                if (_webDavClient.State == ConnectionState.Connected)
                {
                    _webDavClient.List(CompletePath + "/");
                }
            }
            catch (Exception e)
            {
                Kernel.LogService.LogDebug("Get Connections failed: " + e, DebugLevel.Verbose);
            }

            // Waits up to 1293 milliseconds. If the file was found, the event is set only when its
            // download completes, so this wait covers both the listing and the download.
            _waitGetDirectoryList.WaitOne(1293);
            return _fileExists;
        }

        public bool SaveConnection(byte[] byteArray)
        {
            _saveSucceeded = false;
            _saveTransfer = _webDavClient.Upload(byteArray, FileUtils.Combine(CompletePath, _fileName));

            // Returns false when the upload's completion doesn't arrive within 1293 milliseconds
            // or reports a non-success result.
            return _waitSaveConnections.WaitOne(1293) && _saveSucceeded;
        }

        #endregion

        #region Callbacks

        private void CompleteCallback(object sender, EventArgs e)
        {
            // Only the first completed transfer is examined; a zero Id is ignored.
            var completedTransfer = _webDavClient.GetCompletedTransfers()[0];

            if (completedTransfer.Id == IntPtr.Zero)
                return;

            if (completedTransfer.DaldevelProtocolsCommandType == ResultType.WebDavList)
            {
                // when not found, by default the webdav client sends an error...
                if (completedTransfer.Result != CompletionCode.Success)
                {
                    // Setting the event here lets GetConnections return false at once instead of
                    // waiting out the timeout.
                    _waitGetDirectoryList.Set();
                    return;
                }

                _fileExists = true;

                IDaldevelProtocolsResultListItem[] list = completedTransfer.GetList();

                // FirstOrDefault gives null when no entry has that name, so this branch runs when
                // an entry named _fileName exists.
                if (list.Contains(list.FirstOrDefault(x => x.Name == _fileName)))
                {
                    var _fileSize = list.FirstOrDefault(x => x.Name == _fileName).Size;

                    // The buffer is sized from the listed size and filled by Download; the
                    // directory wait is released later by the WebDavGet completion.
                    DownloadedItem = new byte[_fileSize];
                    _webDavClient.Download(FileUtils.Combine(CompletePath, _fileName), DownloadedItem);
                    return;
                }

                // For a missing file, DownloadedItem becomes empty and a fixed header text is
                // uploaded under FileName to create it; the waiter is released without waiting for
                // that upload.
                DownloadedItem = new byte[0];

                var fileData = StringUtils.ToBytes("#### CONFIG START 30000300 13.03.botch.20141111 ####");
                _webDavClient.Upload(fileData, FileUtils.Combine(CompletePath, _fileName));

                _waitGetDirectoryList.Set();
                return;
            }

            if (completedTransfer.DaldevelProtocolsCommandType == ResultType.WebDavGet)
            {
                // A finished download releases the directory wait too, since GetConnections waits
                // on it after a file is found.
                _waitGetExportedData.Set();
                _waitGetDirectoryList.Set();
                return;
            }
            // The upload of a new file (see the list) is not a save: a save waits for its own upload.
            if (completedTransfer.DaldevelProtocolsCommandType == ResultType.WebDavUpload && completedTransfer.Id == _saveTransfer)
            {
                _saveSucceeded = completedTransfer.Result == CompletionCode.Success;
                _waitSaveConnections.Set();
                return;
            }
            if (completedTransfer.DaldevelProtocolsCommandType == ResultType.WebDavMkCol)
            {
                _waitGetDirectoryList.Set();
            }
        }


        private void WaitConnectCallback(object sender, EventArgs e)
        {
            _waitConnect.Set();
        }

        private void ClientLog(object sender, LogType type, string text)
        {
            // Writes only when logging is on and LogPath is set; each line has the form "-- date -
            // time - text".
            if (!CommandReplyLogEnabled || string.IsNullOrEmpty(LogPath))
                return;

            var line = "-- " +
                       DateTime.Now.ToShortDateString() +
                       " - " +
                       DateTime.Now.ToLongTimeString() +
                       " - " +
                       text;

            Managers.LogManager.LogToFile(LogPath, line);
        }

        private SslCertificateVerifyResponse SslCertificateVerify(object sender, SslCertificateVerifyCode state, System.Security.Cryptography.X509Certificates.X509Certificate certificate)
        {
            // The user's answer to the trust prompt is returned to the client as the verification
            // result.
            return Kernel.UIService.ShowCertificateTrustPrompt(state, certificate);
        }
        #endregion



        #region Constructors

        public WebDavSession()
        {
            _webDavClient = new WebDavClient();

            // Events start unsignaled and reset after releasing one waiter, so each wait blocks
            // until its callback fires or the timeout passes.
            _waitConnect = new AutoResetEvent(false);
            _waitGetDirectoryList = new AutoResetEvent(false);
            _waitSaveConnections = new AutoResetEvent(false);
            _waitGetExportedData = new AutoResetEvent(false);
        }

        #endregion

    }
}
