/*
 * Keeps a data source's connections in a local XML cache file and keeps that file in step with a
 * remote copy on an online drive. Reads go through GetConnections or GetXmlConnections: they first
 * pull the remote file with a conditional If-Modified-Since request into the file named by
 * FullFileName, then parse that file. Reads also start a background loop that repeats the pull
 * every AutoRefreshInterval seconds, with a minimum of 15. Writes rebuild the whole list, upload
 * it as XML and then write the cache file under fileWriteLock. FileUrl yields a URL only after
 * Login succeeds; without it the source goes offline. Cancelling tokenSource stops the loop.
 */
using Core.Graphics;
using Microsoft.Win32;
using Microsoft.WindowsAzure.StorageClient;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The class is serialized with XmlSerializer as data source settings, so its public read/write
    /// properties are written unless marked XmlIgnore. ShouldSerializeServer leaves Server out when
    /// it holds the default value.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class DaldevelOnlineDriveConnectionDataSource : BaseXmlConnectionDataSource, ICloudDataSource
    {
        #region Constants
        public const string DefaultServer = "https://cloud.vendor.example";
        #endregion Constants

        #region Variables

        /// <summary>
        /// Snapshot taken by BeginBatch. Edits made while in batch mode change this list only, and
        /// it is written out once EndBatch leaves batch mode.
        /// </summary>
        private readonly List<Connection> batchConnections = new List<Connection>();
        /// <summary>
        /// Watches the LastWrite time of the cache file. It is set up once by
        /// StartCacheFileWatcher.
        /// </summary>
        private readonly FileObserverToFileSystemWatcherAdapter fileSystemWatcher = new FileObserverToFileSystemWatcherAdapter();
        /// <summary>
        /// Orders the cache file writes made by the background pull loop and by the save paths,
        /// which can run on different threads.
        /// </summary>
        private readonly object fileWriteLock = new object();
        /// <summary>
        /// Created lazily by Client. GetDataSourceSettings can replace it with the shared session
        /// proxy.
        /// </summary>
        private IRDMOClient client;
        /// <summary>
        /// Cached download/upload URL for the drive file. It is cleared after a null response, a
        /// 410 Gone, a storage timeout or a failure in the pull loop, so the next FileUrl read asks
        /// the client again.
        /// </summary>
        private string daldevelDriveFileUrl;
        /// <summary>
        /// Non-null while a pull loop is believed to be running. GetConnections and
        /// GetXmlConnections start pulling only when this is null. The loop and its continuation
        /// reset it when they stop.
        /// </summary>
        private Task driveWatchTask;
        private string fileName;
        /// <summary>
        /// Cached result of FullFileName. The FileName and UserName setters reset it to null so the
        /// path is rebuilt.
        /// </summary>
        private string fullFileName;
        private string server;
        /// <summary>
        /// Last-Modified time of the last downloaded content, sent with the conditional request. It
        /// starts at DateTime.MinValue.
        /// </summary>
        private DateTime serverConnectionTimeStamp = DateTime.MinValue;
        /// <summary>
        /// Cancels the current pull loop. Each StartCloudPulling call replaces it with a new
        /// source.
        /// </summary>
        private CancellationTokenSource tokenSource;
        private string userName;

        #endregion

        #region Properties

        public override IImage DashboardImageLarge => ImageResources.DashboardDODLarge;

        public override IImage ImageLarge => ImageResources.DataSourceDODLarge;

        public override IImage ImageSmall => ImageResources.DataSourceDODSmall;

        /// <summary>
        /// The constructor copies this value into UseDefaultDaldevelOnlineCredentials.
        /// </summary>
        public bool IsDefaultDaldevelOnlineCredentialsSupported => false;

        /// <summary>
        /// Builds the cache path as user name, an optional "private_" marker, then FileName, inside
        /// the data source directory, with illegal file characters removed. For example, with user
        /// "user1", private vault mode on and FileName "online.dot", the file is named
        /// "user1_private_online.dot".
        /// </summary>
        public string FullFileName
        {
            get
            {
                if (!string.IsNullOrEmpty(fullFileName))
                {
                    return fullFileName;
                }

                var cachedUserName = UserName;

                string userNameCached = cachedUserName;
                // When the network is up and a bearer token exists, the user name is read from the
                // token's "unique_name" claim instead of UserName. First throws if that claim is
                // absent.
                if (PingManager.IsNetworkAvailable && !string.IsNullOrEmpty(Client.BearerToken))
                {
                    var bearerToken = Client.BearerToken;
                    userNameCached = new JwtSecurityTokenHandler()
                        .ReadJwtToken(bearerToken)
                        .Claims.First(claim => claim.Type == "unique_name").Value;
                }

                // With no user name known, it reuses the one cached file that matches any user
                // prefix. If several match, it cannot tell whose file is whose, so it deletes them
                // all. With zero or several matches the unset cached value is returned.
                if (string.IsNullOrEmpty(userNameCached))
                {
                    //Clean other user's cached data to avoid user mixing
                    var storageFileDir = FileManager.GetDataSourceDirectory(this);

                    // Mask example: "*_online.dot", or "*_private_online.dot" in private vault
                    // mode.
                    var storageFileMask = $"*_{(PrivateVaultMode ? "private_" : string.Empty)}{FileName}";

                    var otherUserCachedFiles = Directory.GetFiles(storageFileDir, storageFileMask);

                    if (otherUserCachedFiles.Length == 1)
                        fullFileName = otherUserCachedFiles[0];
                    else if (otherUserCachedFiles.Length > 1)
                    {
                        FileUtils.DeleteFiles(storageFileDir, storageFileMask, false);
                    }

                    return fullFileName;
                }

                // The path is cached only on this branch. Later reads return it unchanged, even if
                // the token's user changes, until the FileName or UserName setter clears it.
                fullFileName = FileUtils.TrimIllegalFileChars($"{userNameCached}_{(PrivateVaultMode ? "private_" : string.Empty)}{FileName}");

                fullFileName = FileUtils.Combine(FileManager.GetDataSourceDirectory(this), fullFileName);

                return fullFileName;
            }
        }
        #endregion

        #region Events Handlers

        /// <summary>
        /// Called after a pull has written new content into the cache, so the view shows the
        /// refreshed connections.
        /// </summary>
        private static void StartProgressTimerCallback()
        {
            UIService.RefreshView(false);
        }

        private void TimerOnElapsed(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs the client login with a null password inside a wait-progress scope and stores the
        /// result in LoginInfo. Login reads LoginInfo right after this call returns.
        /// </summary>
        private void FireStartProgressTimer(bool firstLogin)
        {
            using (var handler = new WaitProgressHandler(MsgResources.ConnectingToRemoteDesktopManagerOnline, 10000))
            {
                LoginInfo = this.Client.Login(UserName, /*password*/null, firstLogin, base.Name, "");
            }
        }

        /// <summary>
        /// Uploads the XML to FileUrl. Any exception propagates to WriteFileTo, which handles
        /// retries and going offline.
        /// </summary>
        private void SaveToDrive(string content)
        {
            WebBrowserManager.SaveFileStreamToWeb(FileUrl, content);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// AutoRefreshInterval of 30 drives the pull loop's period. PowerModeChanged is a static
        /// event, so Dispose must remove the handler or the event keeps this instance referenced.
        /// </summary>
        public DaldevelOnlineDriveConnectionDataSource()
        {
            CompressContent = true;

            AutoRefreshInterval = 30;
            Server = null;
            serverConnectionTimeStamp = DateTime.MinValue;
            UseDefaultDaldevelOnlineCredentials = IsDefaultDaldevelOnlineCredentialsSupported;
            SystemEvents.PowerModeChanged += OnPowerChange;
        }
        #endregion

        #region Override Properties

        public override bool AllowCustomImageDefaultValue => false;

        /// <summary>
        /// The client is built with the UserName current at first access. Later UserName changes do
        /// not rebuild it.
        /// </summary>
        public IRDMOClient Client
        {
            get
            {
                return client ?? (client = CloudManager.CreateWebClient(this, UserName));
            }
        }

        public override DataSourceType DataSourceType => DataSourceType.DaldevelOnline;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.Online;

        public string FileName
        {
            get
            {
                return fileName;
            }

            // Changing the file name resets the cached full path so FullFileName recomputes it.
            set
            {
                fileName = value;
                fullFileName = null;
            }
        }

        /// <summary>
        /// Refreshing is done by this class's own loop in StartCloudPulling.
        /// </summary>
        public override bool IsAutoRefreshSupported => false;

        public override bool IsCustomOffline => true;

        public override bool IsCustomOfflineModeAvailable => true;

        [XmlIgnore]
        public override bool IsLogged
        {
            get { return base.IsLogged; }
            set { base.IsLogged = value; }
        }

        [XmlIgnore]
        public RDMOLoginEntity LoginInfo { get; private set; }

        public bool PrivateVaultMode { get; set; }

        /// <summary>
        /// An empty stored value falls back to DefaultServer. ShouldSerializeServer checks the raw
        /// field, not this getter.
        /// </summary>
        public string Server
        {
            get
            {
                if (string.IsNullOrEmpty(server))
                {
                    return DefaultServer;
                }
                return server;
            }
            set { server = value; }
        }

        public override bool SupportBackup => true;

        public override bool SupportDataSourceInfoHtml => true;

        public override bool SupportMasterKey => true;

        public override bool SupportOfflineMode => true;

        public override string SvgName => SvgNames.DOD;

        public override string TypeName => "Daldevel Online Drive";

        [DefaultValue(true)]
        public bool UseDefaultDaldevelOnlineCredentials { get; set; }

        public string UserName
        {
            get
            {
                return userName;
            }

            // Resets the cached full path, because the user name is part of the cache file name.
            set
            {
                userName = value;
                fullFileName = null;
            }
        }
        #endregion

        #region Private Properties

        private List<Connection> BatchConnections => batchConnections;

        private DateTime LastKnownFileDateTime
        {
            get { return serverConnectionTimeStamp; }
            set { serverConnectionTimeStamp = value; }
        }

        /// <summary>
        /// Returns null when there is no internet or no login, so
        /// UpdateCacheWithServerContentIfNotOffline switches the source offline. Otherwise it
        /// returns the cached URL, or asks the client for one. A WebException is logged and also
        /// yields null.
        /// </summary>
        private string FileUrl
        {
            get
            {
                if (!BusinessManager.ApplicationService.IsInternetConnected) return null;

                if (!IsLogged) return null;

                if (!string.IsNullOrEmpty(daldevelDriveFileUrl)) return daldevelDriveFileUrl;

                try
                {
                    daldevelDriveFileUrl = Client.GetDriveConnectionsFileUrl(FileName);
                    return daldevelDriveFileUrl;
                }
                catch (WebException ex)
                {
                    LogManager.LogSilentError(ex);
                }
                return null;
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// After the base copy, this instance's account and file settings are written onto the
        /// given data source. If the argument is another data source type, only the base part is
        /// copied.
        /// </summary>
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            var daldevelOnlineDataSource = dataSource as DaldevelOnlineDriveConnectionDataSource;
            if (daldevelOnlineDataSource == null)
            {
                return;
            }

            daldevelOnlineDataSource.UseDefaultDaldevelOnlineCredentials = UseDefaultDaldevelOnlineCredentials;
            daldevelOnlineDataSource.UserName = UserName;
            daldevelOnlineDataSource.AlwaysAskForPassword = this.AlwaysAskForPassword;
            daldevelOnlineDataSource.MasterKeyPassword = MasterKeyPassword;
            daldevelOnlineDataSource.FileName = FileName;
            daldevelOnlineDataSource.Server = this.Server;
        }

        /// <summary>
        /// Stops the pull loop before the source is unselected.
        /// </summary>
        public override void BeforeUnselect()
        {
            if (tokenSource != null)
            {
                tokenSource.Cancel();
            }

            base.BeforeUnselect();
        }

        /// <summary>
        /// A snapshot is taken only when not already in a batch, so nested calls keep the first
        /// snapshot. GetConnections can pull from the drive first.
        /// </summary>
        public override void BeginBatch()
        {
            var connections = IsInBatch ? null : GetConnections();

            if (connections != null)
            {
                BatchConnections.Clear();
                BatchConnections.AddRange(connections);
            }

            base.BeginBatch();
        }

        public override void ClearCredentials()
        {
            base.ClearCredentials();
            UserName = string.Empty;
        }

        /// <summary>
        /// In batch mode this edits the batch list, and WriteConnections returns true without
        /// writing anything.
        /// </summary>
        public override bool DeleteConnection(Connection connection)
        {
            var newConnections = IsInBatch ? BatchConnections : GetConnections().ToList();

            DoRemove(newConnections, connection);

            return WriteConnections(newConnections);
        }

        /// <summary>
        /// Cancels the pull loop and removes the static power event handler so the instance is not
        /// kept alive by it.
        /// </summary>
        public override void Dispose()
        {
            if (tokenSource != null)
            {
                tokenSource.Cancel();
            }

            SystemEvents.PowerModeChanged -= OnPowerChange;

            base.Dispose();
        }

        public override void EndBatch()
        {
            // The base call runs first so that IsInBatch already reflects the exit. The batch list
            // is written only once IsInBatch is false.
            base.EndBatch();

            if (!IsInBatch)
            {
                WriteConnections(BatchConnections);
            }
        }

        /// <summary>
        /// The finally block runs even when the pull or the parse throws. That way the cache
        /// watcher and the pull loop start on any read.
        /// </summary>
        public override Connection[] GetConnections()
        {
            LogManager.LogDebug("[GetConnections] from Thread: ", DebugLevel.Debug, false);

            try
            {
                using (DebugStopwatchManager.Create("DaldevelOnlineDriveConnectionDataSource.GetConnections()", true, ProfilerLevel.S3))
                {
                    UpdateCacheWithServerContentIfNotOffline();
                    if (File.Exists(FullFileName))
                    {
                        return GetConnectionsFromFile();
                    }

                    return new Connection[0];
                }
            }
            finally
            {
                StartCacheFileWatcher(FullFileName);

                if (driveWatchTask == null)
                {
                    StartCloudPulling();
                }
            }
        }

        public override string GetDataSourceFileName()
        {
            return FullFileName;
        }

        /// <summary>
        /// With no internet and an inherited offline mode, this throws NoInternetException.
        /// Otherwise it continues and may go offline later.
        /// </summary>
        public override DataSourceSettings GetDataSourceSettings()
        {
            if (!BusinessManager.ApplicationService.IsInternetConnected)
            {
                if (OfflineMode == OfflineMode.Inherited)
                {
                    throw new NoInternetException();
                }
            }

            try
            {
                if (!IsLogged)
                {
                    // Reuses the application's existing online session when the password is not
                    // always asked and the same non-blank user is logged in. If the shared proxy
                    // is not an RDMOWebApiClient, client becomes null, so Client builds a new one
                    // for Login.
                    if (!AlwaysAskForPassword && RDMOManager.IsLogged && UserName == RDMOManager.LoggedUserName && !string.IsNullOrWhiteSpace(UserName))
                    {
                        client = RDMOManager.WebProxy as RDMOWebApiClient;
                        if (client != null)
                        {
                            IsLogged = true;
                        }
                        else
                        {
                            Login();
                        }
                    }
                    else
                    {
                        Login();
                    }

                    // A login the user cancelled is turned into UserCancelConnectionException
                    // instead of continuing with no session.
                    if (Client.UserCanceled)
                    {
                        throw new UserCancelConnectionException();
                    }
                }

                return base.GetDataSourceSettings();
            }
            catch (ActionFailedRetryException ex)
            {
                LogManager.LogDebug(ex, false);
                throw;
            }
            catch (RDMSLoginException ex)
            {
                LogManager.LogDebug(ex, false);
                throw;
            }
        }

        /// <summary>
        /// Works like GetConnections but returns the raw XML text, or an empty string when no cache
        /// file exists. Here the watcher starts only when the file exists.
        /// </summary>
        public string GetXmlConnections()
        {
            LogManager.LogDebug("[GetConnections] from Thread: ", DebugLevel.Debug, false);

            try
            {
                using (DebugStopwatchManager.Create("DaldevelOnlineDriveConnectionDataSource.GetConnections()", true, ProfilerLevel.S3))
                {
                    UpdateCacheWithServerContentIfNotOffline();
                    if (File.Exists(FullFileName))
                    {
                        StartCacheFileWatcher(FullFileName);
                        return GetXmlConnectionsFromFile();
                    }

                    return string.Empty;
                }
            }
            finally
            {
                if (driveWatchTask == null)
                {
                    StartCloudPulling();
                }
            }
        }

        /// <summary>
        /// In private vault mode the session always counts as changed.
        /// </summary>
        public override bool HasSessionChanged()
        {
            if (PrivateVaultMode)
            {
                return true;
            }
            return base.HasSessionChanged();
        }

        /// <summary>
        /// Reads only the local cache, with no network call. It returns an empty array when no
        /// cache file exists.
        /// </summary>
        public override IEnumerable<Connection> LoadConnectionsFromCustomOfflineFile()
        {
            using (DebugStopwatchManager.Create("DaldevelOnlineDriveConnectionDataSource.LoadConnectionsFromCustomOfflineFile()", true, ProfilerLevel.S3))
            {
                if (!File.Exists(FullFileName))
                {
                    return new Connection[0];
                }

                return GetConnectionsFromFile();
            }
        }

        /// <summary>
        /// Does nothing when already logged in. Clearing LoginInfo first means its value always
        /// comes from this attempt.
        /// </summary>
        public override void Login()
        {
            if (IsLogged)
                return;

            LoginInfo = null;

            FireStartProgressTimer(AlwaysAskForPassword);

            RDMOManager.ProcessMessages(LoginInfo);

            var result = LoginInfo.Result;
            // Only Authenticated and InGracePeriod keep the session. License, subscription and
            // data source failures throw UserCancelConnectionException. Account state failures and
            // any result not listed throw ActionFailedRetryException, which GetDataSourceSettings
            // logs and rethrows.
            switch (result)
            {
                case RDMOLoginResult.Authenticated:
                case RDMOLoginResult.InGracePeriod:
                    // Stores the login headers on the client before IsLogged is set, so that
                    // FileUrl requests made later are authenticated.
                    this.Client.PersistHeader(LoginInfo);
                    IsLogged = true;
                    if (LoginInfo.Result == RDMOLoginResult.InGracePeriod)
                    {
                        UIService.ShowMessage(MsgResources.YourRemoteDesktopManagerOnlineSubscriptionIsExpiredYouAreInGracePeriod);
                    }
                    return;
                case RDMOLoginResult.NoLicense:
                    UIService.ShowRDMOExpiredSubscriptionMessage(MsgResources
                        .YourRemoteDesktopManagerOnlineDataSourceIsDisabled);
                    throw new UserCancelConnectionException();
                case RDMOLoginResult.AccessDenied:
                    UIService.ShowRDMOExpiredSubscriptionMessage(MsgResources
                        .YourRemoteDesktopManagerOnlineDataSourceSubscriptionIsExpiredOnlyTheOwnerCanConnect);
                    throw new UserCancelConnectionException();
                case RDMOLoginResult.WrongSubscription:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources
                        .TheCurrentDataSourceSubscriptionIsInvalid, false);
                    throw new UserCancelConnectionException();
                case RDMOLoginResult.ExceedsAllowedUser:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources
                        .TooManyUsersConfiguredForTheCurrentRemoteDesktopManagerOnlineSubscription, false);
                    throw new UserCancelConnectionException();
                case RDMOLoginResult.UserIsDisabled:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources
                        .TheUserIsDisabled, false);
                    throw new ActionFailedRetryException();
                case RDMOLoginResult.UserIsNotApproved:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources
                        .TheUserIsNotApproved, false);
                    throw new ActionFailedRetryException();
                case RDMOLoginResult.UserIsLockedOut:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources
                        .TheUserIsLocked, false);
                    throw new ActionFailedRetryException();
                case RDMOLoginResult.UserNameDoesNotExists:
                    UIService.ShowErrorMessage(MsgResources
                        .TheUserIsNotFound, false);
                    IsLogged = false;
                    throw new ActionFailedRetryException();
                case RDMOLoginResult.InvalidDataSource:
                    IsLogged = false;
                    UIService.ShowErrorMessage(MsgResources.InvalidOrDeletedDataSource, false);
                    throw new UserCancelConnectionException();
            }

            // Reached for any result without its own case, such as wrong credentials.
            IsLogged = false;
            UIService.ShowErrorMessage(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, false);
            throw new ActionFailedRetryException();
        }

        public override void Logoff(bool resetCredentials = true)
        {
            base.Logoff(resetCredentials);
            IsLogged = false;
        }

        /// <summary>
        /// Sets the timestamp to one tick after DateTime.MinValue; the next conditional read sends
        /// that date.
        /// </summary>
        public void ResetFileDateTime()
        {
            LastKnownFileDateTime = new DateTime(1);
        }

        /// <summary>
        /// Replaces the whole stored list with the given array.
        /// </summary>
        public override bool? RestoreConnections(Connection[] connections)
        {
            var newConnections = new List<Connection>(connections);
            return WriteConnections(newConnections);
        }

        /// <summary>
        /// On an IOException the user is asked whether to retry. On Yes, it waits with
        /// UIService.Sleep(1000) and tries once more, and a second failure propagates. On No, the
        /// original exception is rethrown.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            bool? result = null;
            using (DebugStopwatchManager.Create("DaldevelOnlineDriveConnectionDataSource.SaveConnection()", true, ProfilerLevel.S3))
            {
                try
                {
                    result = WriteToOnlineStorage(connection);
                }
                catch (IOException)
                {
                    var retval = UIService.ShowYesNoQuestionMessage(MsgResources.UnableToSaveLockedByAnotherProcess);

                    if (retval == DialogMessageResponse.Yes)
                    {
                        UIService.Sleep(1000);
                        result = WriteToOnlineStorage(connection);
                        return result;
                    }

                    throw;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills in a display name and the file name "online.dot" only when they are empty, so
        /// existing settings are kept.
        /// </summary>
        public override void SetDefaultSettings()
        {
            base.SetDefaultSettings();

            if (string.IsNullOrEmpty(Name))
            {
                Name = UIResources.lblDaldevelOnlineDrive;
            }

            if (string.IsNullOrEmpty(FileName))
            {
                FileName = "online.dot";
            }

        }


        /// <summary>
        /// XmlSerializer calls this ShouldSerialize method. It returns false when the field is
        /// empty or equals DefaultServer, so only a custom server is written.
        /// </summary>
        public bool ShouldSerializeServer()
        {
            if (!string.IsNullOrEmpty(server))
            {
                return this.Server != DefaultServer;
            }
            return false;
        }
        #endregion
        #region Protected Method
        /// <summary>
        /// Going offline cancels the pull loop. Coming back online starts a new one.
        /// </summary>
        protected override void OfflineChanged()
        {
            if (IsOffline)
            {
                if (tokenSource != null)
                {
                    tokenSource.Cancel();
                }
                return;
            }

            StartCloudPulling();
        }


        /// <summary>
        /// Null or empty input is returned unchanged. It must use the same key and salt as
        /// SecondPassEncrypt to reverse it.
        /// </summary>
        protected override string SecondPassDecrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return EncryptionManager.DecryptWithSalt(value, SecondEncryptionKey, Guid.Empty.ToString());
        }

        protected override string SecondPassEncrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return EncryptionManager.EncryptWithSalt(value, SecondEncryptionKey, Guid.Empty.ToString());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fixed key shared by SecondPassEncrypt and SecondPassDecrypt.
        /// </summary>
        private static string SecondEncryptionKey => "<second-encryption-key>";

        /// <summary>
        /// Loads the current list, or uses the batch list in batch mode. The connection is removed
        /// and then added back before the whole list is written.
        /// </summary>
        private bool? WriteToOnlineStorage(Connection connection)
        {
            LogManager.LogDebug("[WriteConnection] from Thread: ", DebugLevel.Debug, false);
            var connections = IsInBatch ? BatchConnections : GetConnections().ToList();

            DoRemove(connections, connection);
            DoAdd(connections, connection);

            return WriteConnections(connections);
        }

        /// <summary>
        /// Acts only when this is the active data source and no refresh is in progress. A
        /// successful download also switches the application back online.
        /// </summary>
        private void RefreshViewAfterCacheUpdate()
        {
            if ((object)ConnectionManager.DataSource != this)
            {
                return;
            }

            if (ConnectionManager.RefreshingConnections)
            {
                return;
            }

            OfflineManager.GoOnline();
            StartProgressTimerCallback();
        }

        /// <summary>
        /// A 200 response whose body is empty or contains an error element counts as an error and
        /// is logged. An exception while reading the body is logged and treated as not an error.
        /// </summary>
        private bool IsErrorResponse(ModifiedSinceResponse response)
        {
            using (DebugStopwatchManager.Create("DaldevelOnlineDriveConnectionDataSource.ReadBytesFromWebIfModifiedSince()", true, ProfilerLevel.S3))
            {
                if (response == null)
                    return false;

                try
                {
                    var body = response.Body;
                    if (string.IsNullOrEmpty(body) || body.Contains("<Error>") || body.Contains("<error>"))
                    {
                        HandleResponse(response);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    LogManager.LogSilentError(e);
                }
                return false;
            }
        }

        private Connection[] GetConnectionsFromFile()
        {
            var xml = GetXmlConnectionsFromFile();
            return ReadXml(xml);
        }

        /// <summary>
        /// Logs the status code and body only when the Debug level is on. The body is skipped when
        /// there are no bytes.
        /// </summary>
        private void HandleResponse(ModifiedSinceResponse response)
        {
            var debug = OptionManager.Options.IsDebugLevel(DebugLevel.Debug);

            if (!debug)
            {
                return;
            }

            LogManager.LogDebug("Response error: " + response.StatusCode, DebugLevel.Debug, false);

            if (ArrayUtils.IsNullOrEmpty(response.ByteArray))
            {
                return;
            }

            LogManager.LogDebug("Error Body: " + (response.Body ?? "-"), DebugLevel.Debug, false);
        }

        private string GetXmlConnectionsFromFile()
        {
            string xml = FileUtils.ReadAllText(FullFileName);
            return xml;
        }

        /// <summary>
        /// Steps: with no URL, go offline. A null response clears the URL. A 304 keeps the cache. A
        /// 410 gets a new URL and tries again. Other non-200 statuses are logged. A 200 with an
        /// empty or error body is ignored. Otherwise the timestamp is recorded and the bytes are
        /// written to the cache.
        /// </summary>
        private void UpdateCacheWithServerContentIfNotOffline()
        {
            var fileUrl = FileUrl;
            if (string.IsNullOrEmpty(fileUrl))
            {
                OfflineManager.GoOffline(this, true);
                return;
            }

            ModifiedSinceResponse response = WebBrowserManager.ReadBytesFromWebIfModifiedSince(fileUrl, LastKnownFileDateTime);

            if (response == null)
            {
                daldevelDriveFileUrl = null;
                return;
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                if (response.StatusCode == HttpStatusCode.NotModified)
                {
                    return;
                }
                if (response.StatusCode == HttpStatusCode.Gone)
                {
                    //Link Expired, attempt grab a new one
                    daldevelDriveFileUrl = null;
                    UpdateCacheWithServerContentIfNotOffline();
                    return;
                }
                this.HandleResponse(response);
                return;
            }

            if (ArrayUtils.IsNullOrEmpty(response.ByteArray))
            {
                return;
            }
            if (this.IsErrorResponse(response))
            {
                return;
            }
            LastKnownFileDateTime = response.LastModified;

            // The matching entry in DataSourceManager.DataSources can be a different object with
            // the same ID. It gets the new timestamp too, and options are saved so the value is
            // kept.
            var firstOrDefault = DataSourceManager.DataSources.FirstOrDefault(this.IsSameDataSource) as DaldevelOnlineDriveConnectionDataSource;
            LogManager.LogDebug(string.Format("[API - {0}] Last Modified UTC = {1}", Task.CurrentId, response.LastModified), DebugLevel.Debug, false);

            if (firstOrDefault != null)
            {
                firstOrDefault.LastKnownFileDateTime = response.LastModified;
                OptionManager.SaveOptions(true);
            }

            // The write and the view refresh share fileWriteLock with WriteConnections, so a pull
            // cannot interleave with a local save.
            lock (fileWriteLock)
            {
                File.WriteAllBytes(FullFileName, response.ByteArray);

                RefreshViewAfterCacheUpdate();
            }
        }

        /// <summary>
        /// Returns true without writing while in batch mode. Returns false when serialization gives
        /// empty XML.
        /// </summary>
        private bool WriteConnections(List<Connection> connections)
        {
            if (IsInBatch)
            {
                return true;
            }

            var xml = WriteXml(connections.ToArray());

            if (string.IsNullOrEmpty(xml))
            {
                return false;
            }

            // Uploads before touching the cache. Upload failures are handled in WriteFileTo by
            // going offline, and the local write still goes ahead.
            WriteFileTo(xml);

            var fileNameDirectory = Path.GetDirectoryName(FullFileName);

            // A missing cache directory is reported and ends with false, leaving only the upload
            // done.
            if (!string.IsNullOrEmpty(fileNameDirectory) && !Directory.Exists(fileNameDirectory))
            {
                UIService.ShowErrorMessage(MsgResources.UnableToSaveTheFileDirectoryDoesNotExistCrLfCrLf + fileNameDirectory, false);
                return false;
            }

            lock (fileWriteLock)
            {
                File.WriteAllText(FullFileName, xml);
            }

            return true;
        }

        /// <summary>
        /// Starts a background task that periodically pulls the drive content into the local cache.
        /// </summary>
        private void StartCloudPulling()
        {
            // While the source is switching online, the start is retried after 1500 through
            // ThreadManager.Push.
            if (IsGoingOnline)
            {
                ThreadManager.Push(StartCloudPulling, 1500);
                return;
            } 

            if (IsOffline)
            {
                return;
            }

            // Any earlier loop is cancelled first, so each instance runs at most one loop.
            if (tokenSource != null)
            {
                LogManager.LogDebug("Create cloud pulling task", DebugLevel.Debug, false);
                tokenSource.Cancel();
            }

            tokenSource = new CancellationTokenSource();
            // Sets a minimum period. With AutoRefreshInterval 5, the loop sleeps 15 one-second
            // steps. With the default of 30, it sleeps 30.
            var pullingInterval = AutoRefreshInterval < 15 ? 15 : AutoRefreshInterval;
            var token = tokenSource.Token;

            // Each pass pulls the remote file, then stops if another data source has become
            // current. It then sleeps in one-second steps, checking the token each time, so a
            // cancel takes effect within about a second.
            driveWatchTask = Task.Factory.StartNew(() =>
            {
                LogManager.LogDebug(string.Format("[API - {0}] Start cloud pulling", Task.CurrentId), DebugLevel.Debug, false);
                try
                {
                    while (true)
                    {
                        UpdateCacheWithServerContentIfNotOffline();

                        LogManager.LogDebug(string.Format("[API - {0}] Pulling!", Task.CurrentId), DebugLevel.Debug, false);

                        if (DataSourceManager.DataSource != null && DataSourceManager.DataSource.ID != this.ID)
                        {
                            return;
                        }

                        for (var index = 0; index < pullingInterval; index++)
                        {
                            if (token.IsCancellationRequested)
                            {
                                LogManager.LogDebug(string.Format("[API - {0}] Cloud pulling interrupted.", Task.CurrentId), DebugLevel.Debug, false);
                                driveWatchTask = null;
                                return;
                            }
                            Thread.Sleep(1000);
                        }
                    }
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(string.Format("[API - {0}] Cloud pulling interrupted for an Exception.", Task.CurrentId), DebugLevel.Debug, false);
                    // A failure clears the cached URL and ends the loop. The continuation decides
                    // whether to start a new one.
                    daldevelDriveFileUrl = null;
                    LogManager.LogSilentError(e);
                }

            }, token).ContinueWith((task) =>
            {
                // The continuation is registered with the same token, so after a cancel it may not
                // run at all. The loop clears driveWatchTask on that path too.
                if (token.IsCancellationRequested)
                {
                    driveWatchTask = null;
                    return;
                }

                var dataSource = DataSourceManager.DataSource;
                if (dataSource != null && dataSource.ID != this.ID)
                {
                    driveWatchTask = null;
                    return;
                }

                // Stops without clearing driveWatchTask. OfflineChanged starts a new loop when the
                // source comes back online.
                if (IsOffline)
                {
                    LogManager.LogDebug(string.Format("[API - {0}] Cloud pulling Interrupted because it is Offline.", Task.CurrentId), DebugLevel.Debug, false);
                    return;
                }

                LogManager.LogDebug(string.Format("[API - {0}] Resume a new Cloud pulling...", Task.CurrentId), DebugLevel.Debug, false);
                // Reached after the loop ended by an exception while this source is still current
                // and online. A fresh loop starts with a new token source.
                ThreadManager.Invoke(StartCloudPulling, false);
            }, token);
        }

        /// <summary>
        /// Runs only until the watcher is enabled. The handler is removed before it is added so it
        /// is never attached twice.
        /// </summary>
        private void StartCacheFileWatcher(string filename)
        {
            if (fileSystemWatcher.EnableRaisingEvents)
            {
                return;
            }

            LogManager.LogDebug("StartCacheFileWatcher", DebugLevel.Debug, false);

            fileSystemWatcher.Changed -= this.TimerOnElapsed;

            fileSystemWatcher.Path = Path.GetDirectoryName(filename);
            fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
            fileSystemWatcher.Filter = Path.GetFileName(filename);
            fileSystemWatcher.Changed += TimerOnElapsed;

            string fileSystemWatcherPath;
            // A null directory leaves the watcher disabled. Otherwise raising events is turned on
            // only if the directory exists, so a later call can try again.
            switch (fileSystemWatcherPath = fileSystemWatcher.Path)
            {
                case null:
                return;
                default:
                    var watcherDirectoryExists = Directory.Exists(fileSystemWatcherPath);

                    fileSystemWatcher.EnableRaisingEvents = watcherDirectoryExists;

                    return;
            }
        }

        /// <summary>
        /// On resume from sleep the pull loop is cancelled. It clears driveWatchTask, so the next
        /// GetConnections or GetXmlConnections starts a new loop.
        /// </summary>
        private void OnPowerChange(object s, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Resume && tokenSource != null)
            {
                LogManager.LogDebug("[OnPowerChange-FSW] Mode Resume", DebugLevel.Debug, false);
                LogManager.LogDebug("[OnPowerChange] Pause the cloud pulling for 30s", DebugLevel.Debug, false);
                tokenSource.Cancel();
            }
        }

        /// <summary>
        /// Empty content, or an offline application, returns true without uploading, so the change
        /// stays in the local cache only.
        /// </summary>
        private bool WriteFileTo(string fileContent)
        {
            if (string.IsNullOrEmpty(fileContent))
            {
                return true;
            }

            if (OfflineManager.IsOffline)
            {
                return true;
            }

            try
            {
                SaveToDrive(fileContent);
                return true;
            }
            catch (StorageClientException scEx)
            {
                LogManager.LogSilentError(scEx);

                // On a storage timeout, the URL is fetched fresh and the upload is tried once
                // more. Any other storage error, or a failed retry, switches the source offline
                // and returns false.
                if (scEx.ErrorCode == StorageErrorCode.Timeout)
                {
                    daldevelDriveFileUrl = null;
                    try
                    {
                        SaveToDrive(fileContent);
                        return true;
                    }
                    catch (Exception retryEx)
                    {
                        LogManager.LogSilentError(retryEx);
                    }
                }

                OfflineManager.GoOffline(this, true);
                return false;
            }
            catch (Exception e)
            {
                OfflineManager.GoOffline(this, true);
                LogManager.LogSilentError(e);
                return false;
            }
        }

        /// <summary>
        /// Data sources are matched by ID, not by reference.
        /// </summary>
        private bool IsSameDataSource(BaseConnectionDataSource dataSource)
        {
            return dataSource.ID == this.ID;
        }
        #endregion
    }
}
