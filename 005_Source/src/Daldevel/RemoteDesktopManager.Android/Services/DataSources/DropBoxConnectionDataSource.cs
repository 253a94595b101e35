/*
 * Keeps a list of connections in one XML or imported file on Dropbox, with a local copy in the
 * data source directory. Reads go through GetConnections, which compares the server's modified
 * time with the last one downloaded, downloads only when it is newer, and otherwise parses the
 * local copy. Writes read the current list, replace changed entries, write the XML locally and
 * upload it with overwrite. If the upload fails, the list is kept in a buffer that Tick retries.
 * Batch calls collect changes in BatchConnectionList and save them once IsInBatch turns false
 * after EndBatch, and credentials are stored only in encrypted form through the Safe properties.
 */
using Dropbox.Api;
using Dropbox.Api.Files;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Importers;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System.Net;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [XmlSerializerAssembly("Services.XmlSerializers")]
    [Serializable]
    public class DropBoxConnectionDataSource : BaseXmlConnectionDataSource
    {
        /// <summary>
        /// Full connection list whose upload failed, set by BufferConnections. SaveConnectionBuffer
        /// clears it before retrying, so a retry that fails again refills it instead of looping
        /// within one call.
        /// </summary>
        private Connection[] buffer;

        /// <summary>
        /// Server modified time of the last successful download. It stays null until then, which
        /// makes IsRefreshModified return true, so the first remote read always downloads.
        /// </summary>
        private DateTime? lastServerModifiedDate;

        /// <summary>
        /// Raw stored value; the Directory getter normalizes it to start with a slash.
        /// </summary>
        private string directory;

        public DropBoxConnectionDataSource()
        {
            BatchConnectionList = new List<Connection>();
            Email = string.Empty;
            FileName = string.Empty;
            Directory = string.Empty;
            LocalPath = string.Empty;
            UserToken = string.Empty;
            UserSecret = string.Empty;
            AutoRefreshInterval = 60;
            UseCurrentDropBoxSession = true;
            ManualAuthentication = false;
            UseExpect100Continue = false;
            ForceSsl3 = false;
        }

        public override DataSourceSettings GetDataSourceSettings()
        {
            // Without a network, this throws TryGoOfflineException instead of reaching the base
            // settings.
            if (!PingManager.IsNetworkAvailable)
            {
                throw new TryGoOfflineException(DropBoxDataSourceStrings.NetworkUnavailable);
            }

            return base.GetDataSourceSettings();
        }

        [DefaultValue(false)]
        public bool AllowRetry { get; set; }

        public override DataSourceType DataSourceType => DataSourceType.DropBox;

        public override DataSourceUsage DataSourceUsage => DataSourceUsage.GeneralPurpose;

        [DefaultValue("")]
        public string Email { get; set; }

        [DefaultValue("")]
        public string FileName { get; set; }

        [DefaultValue(false)]
        public bool ForceSsl3 { get; set; }

        [DefaultValue("")]
        public string LocalPath { get; set; }

        [DefaultValue(false)]
        public bool ManualAuthentication { get; set; }

        [DefaultValue(DropboxMode.ManualSync)]
        public DropboxMode Mode { get; set; }

        [XmlIgnore]
        public string Password
        {
            // Decrypts SafePassword with GetKey on each read. The property is XmlIgnore, so only
            // the encrypted form is serialized, and null or empty maps to an empty string in both
            // directions.
            get =>
                 string.IsNullOrEmpty(SafePassword)
                    ? string.Empty
                    : EncryptionManager.DecryptBasic(SafePassword, GetKey());

            set
            {
                SafePassword = string.IsNullOrEmpty(value) 
                    ? string.Empty
                    : EncryptionManager.EncryptBasic(value, GetKey());
            }
        }

        public string SafePassword { get; set; }

        [DefaultValue("")]
        public string SafeUserSecret { get; set; }

        [DefaultValue("")]
        public string SafeUserToken { get; set; }

        public override bool SupportMasterKey => true;

        public override bool SupportOfflineMode => true;

        public override string SvgName => SvgNames.DropBox;

        public override string TypeName => DropBoxDataSourceStrings.TypeName;

        [DefaultValue(true)]
        public bool UseCurrentDropBoxSession { get; set; }

        [DefaultValue(false)]
        public bool UseExpect100Continue { get; set; }

        [XmlIgnore]
        public string UserSecret
        {
            // Same scheme as Password: the clear value exists only through this property, and
            // SafeUserSecret holds the encrypted form.
            get => string.IsNullOrEmpty(SafeUserSecret) 
                    ? string.Empty
                    : EncryptionManager.DecryptBasic(SafeUserSecret, GetKey());

            set { SafeUserSecret = string.IsNullOrEmpty(value) 
                                    ? string.Empty 
                                    : EncryptionManager.EncryptBasic(value, GetKey()); }
        }

        [XmlIgnore]
        public string UserToken
        {
            // Same scheme as Password. Setting this from TestForceAccessToken replaces the stored
            // encrypted token.
            get => string.IsNullOrEmpty(SafeUserToken)
                    ? string.Empty
                    : EncryptionManager.DecryptBasic(SafeUserToken, GetKey());

            set { SafeUserToken = string.IsNullOrEmpty(value)
                                    ? string.Empty
                                    : EncryptionManager.EncryptBasic(value, GetKey()); }
        }

        /// <summary>
        /// Snapshot of the connections taken at BeginBatch, plus whatever SaveConnection appends
        /// during the batch.
        /// </summary>
        private List<Connection> BatchConnectionList { get; set; }

        public static string GetAccessToken()
        {
            // Asks the UI service for a token using the app key from DropBoxManager.ApiKey.
            return GetDropboxAccessToken(DropBoxManager.ApiKey);
        }

        /// <summary>
        /// Valide that a drobox token is still valid.
        /// </summary>
        /// <param name="accessToken">Access token of the user.</param>
        /// <returns>Bool : valid or not</returns>
        public static bool ValidateAccessToken(string accessToken)
        {
            // Blocks on the async account call with Result, so failures arrive wrapped in
            // AggregateException.
            try
            {
                if (string.IsNullOrEmpty(accessToken))
                {
                    return false;
                }

                return DropBoxManager.GetDropBoxClient(accessToken).Users.GetCurrentAccountAsync().Result != null;
            }
            catch (Exception e)
            {
                var exceptionsList = new List<Exception>();


                // Flattens nested AggregateExceptions so each real cause is checked on its own.
                switch (e)
                {
                    case AggregateException exceptions:
                        exceptionsList.AddRange(exceptions.Flatten().InnerExceptions);
                        break;
                    default:
                        exceptionsList.Add(e);
                        break;
                }

                foreach (var innerException in exceptionsList)
                {
                    // Network failures (WebException) only make the token count as invalid. The
                    // first other cause is logged and the originally caught exception is rethrown.
                    switch (innerException)
                    {
                        case WebException _:
                            break;
                        default:
                            LogManager.LogSilentError(innerException);
                            throw;
                    }
                }

                return false;
            }
        }

        public override void Assign(BaseConnectionDataSource dataSource)
        {
            // Base fields are copied first; the Dropbox fields below are copied only when the
            // source is the same type.
            base.Assign(dataSource);

            switch (dataSource)
            {
                case DropBoxConnectionDataSource ds:
                    {
                        Mode = ds.Mode;
                        AllowRetry = ds.AllowRetry;
                        LocalPath = ds.LocalPath;
                        // Copies through the decrypted properties, so each secret is re-encrypted
                        // with the same key on this instance.
                        UserSecret = ds.UserSecret;
                        Password = ds.Password;
                        Directory = ds.Directory;
                        UserToken = ds.UserToken;
                        Email = ds.Email;
                        FileName = ds.FileName;
                        UseCurrentDropBoxSession = ds.UseCurrentDropBoxSession;
                        AlwaysAskForPassword = ds.AlwaysAskForPassword;
                        break;
                    }
            }
        }

        public override void BeginBatch()
        {
            // Only the outermost BeginBatch takes the snapshot. It runs before base.BeginBatch,
            // while IsInBatch is still false, and GetConnections here may download from Dropbox.
            if (!IsInBatch)
            {
                var save = GetConnections();
                BatchConnectionList.Clear();
                BatchConnectionList.AddRange(save);
            }

            base.BeginBatch();
        }

        public override void ClearCredentials()
        {
            base.ClearCredentials();
            Email = string.Empty;
            Password = string.Empty;
        }

        public override bool DeleteConnection(Connection connection)
        {
            // Inside a batch, the removal works on the batch list itself. Even then the list is
            // saved at once, with saveToInline true, so a failed local write buffers it.
            var save = IsInBatch ? BatchConnectionList : new List<Connection>();

            if (!IsInBatch)
            {
                var connectionsTemp = GetConnections();
                if (!ArrayUtils.IsNullOrEmpty(connectionsTemp))
                {
                    save.AddRange(connectionsTemp);
                }
            }

            DoRemove(save, connection);

            return SaveConnections(save, true);
        }

        public override void EndBatch()
        {
            // Calls the base first so IsInBatch reflects the level after leaving. The batch list
            // is then merged onto a fresh read by the public SaveConnections overload.
            base.EndBatch();

            if (!IsInBatch)
            {
                SaveConnections(BatchConnectionList);
            }
        }

        public override Connection[] GetConnections()
        {
            Connection[] result;

            if (SupportLocal && Mode == DropboxMode.SelectFile)
            {
                // The leading slash is trimmed so Directory is appended under LocalPath before
                // FileName and variable expansion.
                var path = FileUtils.Combine(LocalPath, Directory.TrimStart('/'));
                path = FileUtils.Combine(path, FileName);
                path = VariableManager.ExpandVariables(path);

                if (!File.Exists(path))
                {
                    return new Connection[0];
                }

                var content = FileUtils.ReadAllText(path);

                try
                {
                    result = ReadContent(content);
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e);
                    if (e is XmlDeserializationException)
                    {
                        // On a deserialization failure, the raw file content is shown to the user
                        // before the exception is rethrown.
                        Kernel.UIService.ShowWarningMessage(MsgResources.UnableToDeserializeTheDropboxContentCrLfX + content);
                    }
                    throw;
                }
            }
            else
            {
                if (!BusinessManager.ApplicationService.IsInternetConnected)
                {
                    throw new Exception(MsgResources.InternetIsNotAvailable);
                }
                
                try
                {
                    // May prompt for a new token. A cancel throws UserCancelConnectionException,
                    // which the catch below turns into TryGoOfflineException.
                    TestForceAccessToken();

                    var client = DropBoxManager.GetDropBoxClient(UserToken);
                    // Directory always starts with a slash, so Directory "team" and FileName
                    // "a.xml" give "/team/a.xml". The Replace turns OS separators into Dropbox's
                    // forward slashes.
                    var path = Path.Combine(Directory, FileName).Replace(Path.DirectorySeparatorChar, '/');

                    if (!path.StartsWith(@"/"))
                    {
                        path = @"/" + path;
                    }

                    var lastModified = GetDropBoxLastModified(client, path);

                    // When the server copy is not newer, the previously downloaded local file is
                    // parsed and no download happens.
                    if (!IsRefreshModified(lastModified))
                    {
                        result = LoadLocal(FileManager.GetDataSourceDirectory(this), FileName);
                    }
                    else
                    {
                        // Downloads the whole file, overwrites the local copy and parses it.
                        // lastServerModifiedDate is updated only after parsing succeeds, so a bad
                        // file is downloaded again on the next read.
                        var fileBytes = client.Files.DownloadAsync(path).Result.GetContentAsByteArrayAsync().Result;

                        File.WriteAllBytes(FileUtils.Combine(FileManager.GetDataSourceDirectory(this), FileName), fileBytes);

                        result = LoadLocal(FileManager.GetDataSourceDirectory(this), FileName);

                        lastServerModifiedDate = lastModified;
                    }
                }
                catch (Exception e)
                {
                    var exceptionsList = new List<Exception>();


                    switch (e)
                    {
                        case AggregateException exceptions:
                            exceptionsList.AddRange(exceptions.Flatten().InnerExceptions);
                            break;
                        default:
                            exceptionsList.Add(e);
                            break;
                    }

                    foreach (var innerException in exceptionsList)
                    {
                        // A metadata lookup error, such as a path that does not exist yet, yields
                        // an empty list instead of going offline.
                        if (innerException is ApiException<GetMetadataError>)
                        {
                            return new Connection[0];
                        }
                    }

                    // Every other failure is logged and reported as TryGoOfflineException.
                    LogManager.LogDebug(e);
                    throw new TryGoOfflineException();
                }
            }

            return result;
        }

        public override IEnumerable<Connection> LoadConnectionsFromCustomOfflineFile()
        {
            // Reads the local copy through ReadXml only, timed by a debug stopwatch that is
            // disposed when the result returns.
            using (DebugStopwatchManager.Create(DropBoxDataSourceStrings.OfflineLoadStopwatchName, true, ProfilerLevel.Critical))
            {
                return LoadData();
            }
        }

        public override bool? SaveConnection(Connection connection)
        {
            // Outside a batch this is read, merge, write: the matching entry is removed and the
            // new one is appended. A null connection saves the current list unchanged.
            if (!IsInBatch)
            {
                var save = new List<Connection>();
                var connectionsTemp = GetConnections();

                if (!ArrayUtils.IsNullOrEmpty(connectionsTemp))
                {
                    save.AddRange(connectionsTemp);
                }

                if (connection != null)
                {
                    DoRemove(save, connection);

                    save.Add(connection);
                }

                return SaveConnections(save);
            }

            // Inside a batch the connection is only appended, with no removal of an earlier copy
            // and no I/O, and true is returned.
            if (BatchConnectionList == null)
            {
                BatchConnectionList = new List<Connection>();
            }

            BatchConnectionList.Add(connection);

            return true;
        }

        public void SaveConnectionBuffer()
        {
            if (buffer == null)
            {
                return;
            }
            
            // The buffer is copied and cleared before saving, so a failed save can store a fresh
            // buffer.
            var listConnection = buffer.ToList();

            buffer = null;

            SaveConnections(listConnection, true);
        }

        /// <summary>
        /// Merges changes onto the current list. Each changed connection replaces the entry
        /// DoRemove matches, or is appended if none matches, and the result is then written.
        /// </summary>
        public bool? SaveConnections(List<Connection> connectionList)
        {
            var save = new List<Connection>();
            var connectionsTemp = GetConnections();

            if (!ArrayUtils.IsNullOrEmpty(connectionsTemp))
            {
                {
                    save.AddRange(connectionsTemp);
                }
            }

            // An empty change list still writes back the list that was just read.
            if (connectionList.Count > 0)
            {
                foreach (var changedConnection in connectionList)
                {
                    DoRemove(save, changedConnection);
                    save.Add(changedConnection);
                }
            }

            return SaveConnections(save, true);
        }

        public override void SetDefaultSettings()
        {
            base.SetDefaultSettings();

            Name = DropBoxDataSourceStrings.TypeName;
            // Name and FileName come from resource strings after the base defaults are applied.
            FileName = DropBoxDataSourceStrings.DefaultFileName;
        }

        public override void Tick()
        {
            base.Tick();

            // Retries any upload that failed earlier, once per tick after the base tick work.
            SaveConnectionBuffer();
        }

        /// <summary>
        /// Load all connections from local file.
        /// </summary>
        /// <returns>Return all connections.</returns>
        protected Connection[] LoadData()
        {
            var content = FileUtils.ReadAllText(FileUtils.Combine(FileManager.CurrentDataSourceDirectory, FileName));
            return ReadXml(content);
        }

        /// <summary>
        /// Need file content to support royalTs import
        /// </summary>
        protected Connection[] ReadContent (string content)
        {
            // Picks the parser by extension. The string switch is case-sensitive, so an extension
            // that differs only in case falls through to ReadXml.
            var fileExtension = FileUtils.GetExtension(FileName);

            switch (fileExtension)
            {
                case DropBoxDataSourceStrings.RoyalTsExtension:
                case DropBoxDataSourceStrings.RoyalTsAlternateExtension:
                    // Imported formats mark the data source read-only, after which the private
                    // SaveConnections returns false without writing.
                    IsReadOnly = true;
                    return RoyalTSImporter.ImportFromFileContent(content);
                case DropBoxDataSourceStrings.RoyalTsV2Extension:
                    IsReadOnly = true;
                    return RoyalTSV2Importer.ImportFromFileContent(content);
                case DropBoxDataSourceStrings.RoyalTsV3Extension:
                    IsReadOnly = true;
                    return RoyalTSV3Importer.ImportFromFileContent(content);
                default:
                    return ReadXml(content);
            }
        }

        /// <summary>
        /// Single key for all credential encryption and decryption, so values written with it can
        /// only be read back with the same key.
        /// </summary>
        private static string GetKey()
        {
            return "ENCRYPTION_KEY_PLACEHOLDER";
        }
        private void TestForceAccessToken()
        {
            // A valid token returns at once. Otherwise the user is asked for a new one, which is
            // stored encrypted through UserToken.
            if (ValidateAccessToken(UserToken))
            {
                return;
            }

            UserToken = GetAccessToken();

            // An empty token means no token was obtained, and the connection attempt is treated as
            // cancelled.
            if (string.IsNullOrEmpty(UserToken))
            {
                throw new UserCancelConnectionException();
            }

            // Persists the new token by putting this instance in place of the saved data source
            // with the same ID.
            Revert();
        }
        private DateTime? GetDropBoxLastModified(DropboxClient client, string path)
        {
            // Blocks on the metadata call. A missing path throws here rather than returning null.
            var dirContent = client.Files.GetMetadataAsync(path).Result;

            if (dirContent == null)
            {
                return null;
            }

            // Folder or deleted-item metadata is not FileMetadata, so the result is null. A null
            // date then makes IsRefreshModified return false once a download has happened.
            var metadata = (dirContent as FileMetadata);

            return metadata?.ServerModified;
        }

        private Connection[] LoadLocal(string directory, string fileName)
        {
            var path = FileUtils.Combine(directory, fileName);

            // The format is chosen from the FileName property; both callers pass that same name as
            // fileName.
            switch (Path.GetExtension(FileName))
            {
                case DropBoxDataSourceStrings.RoyalTsExtension:
                case DropBoxDataSourceStrings.RoyalTsAlternateExtension:
                    IsReadOnly = true;
                    return RoyalTSImporter.Import(path);
                case DropBoxDataSourceStrings.RoyalTsV2Extension:
                    IsReadOnly = true;
                    return RoyalTSV2Importer.Import(path);
                case DropBoxDataSourceStrings.RoyalTsV3Extension:
                    IsReadOnly = true;
                    return RoyalTSV3Importer.Import(path);
                default:
                    return ReadXml(File.ReadAllText(path));
            }
        }

        private bool IsRefreshModified(DateTime? lastServerModified)
        {
            // The order matters: with no earlier download it always refreshes, and with no server
            // date it keeps the local copy. Both checks come before the token test, so neither
            // case can prompt.
            if (!lastServerModifiedDate.HasValue)
            {
                return true;
            }

            if (!lastServerModified.HasValue)
            {
                return false;
            }

            var lastModified = lastServerModifiedDate.Value;

            // May prompt for a new token before the comparison.
            TestForceAccessToken();

            // A strict comparison: stored 10:00 and server 10:05 give true, equal times give
            // false.
            return lastModified < lastServerModified.GetValueOrDefault();
        }

        private bool BufferConnections(List<Connection> connections, bool saveToBuffer)
        {
            // Returns the flag itself, so the caller reports true when the list was kept for a
            // later retry and false when it was dropped.
            if (saveToBuffer)
            {
                buffer = connections.ToArray();
            }

            return saveToBuffer;
        }

        private bool SaveConnections(List<Connection> connections, bool saveToInline = false)
        {
            // Read-only sources, such as imported formats, are never written.
            if (IsReadOnly)
            {
                return false;
            }

            if (SupportLocal)
            {
                if (Mode == DropboxMode.SelectFile)
                {
                    var path = FileUtils.Combine(LocalPath, Directory.TrimStart('/'));
                    path = FileUtils.Combine(path, FileName);
                    path = VariableManager.ExpandVariables(path);

                    {
                        // An empty directory part means the path has no usable folder, so nothing
                        // is written.
                        var directoryPath = Path.GetDirectoryName(path);

                        if (string.IsNullOrEmpty(directoryPath))
                        {
                            return false;
                        }

                        if (!System.IO.Directory.Exists(directoryPath))
                        {
                            Kernel.UIService.ShowErrorMessage(MsgResources.UnableToSaveTheFileDirectoryDoesNotExistCrLfCrLf + directoryPath);
                            return false;
                        }
                    }

                    var content = WriteXml(connections.ToArray());

                    if (string.IsNullOrEmpty(content))
                    {
                        return false;
                    }

                    // The local write is tried up to Constant.MaxRetry times, sleeping
                    // RetryWaitTime between attempts, for example when another process holds the
                    // file. If every attempt fails, it returns false.
                    for (int i = 0; i < Constant.MaxRetry; i++)
                    {
                        try
                        {
                            File.WriteAllText(path, content);

                            return true;
                        }
                        catch (Exception e)
                        {
                            Kernel.UIService.Sleep(Constant.RetryWaitTime);
                        }
                    }

                    return false;
                }
            }
            else
            {
                try
                {
                    // The single-argument DoRemove is applied to the whole list before it is
                    // serialized.
                    DoRemove(connections);

                    string content = WriteXml(connections.ToArray());

                    // If serialization gives empty content, it returns false before touching
                    // either the local copy or Dropbox.
                    if (string.IsNullOrEmpty(content))
                    {
                        return false;
                    }

                    // The local copy is written before uploading, because UploadFiles streams from
                    // this same file.
                    File.WriteAllText(FileUtils.Combine(FileManager.CurrentDataSourceDirectory, FileName), content);

                    try
                    {
                        var path = Path.Combine(Directory, FileName).Replace(Path.DirectorySeparatorChar, '/');
                        if (!path.StartsWith(@"/"))
                        {
                            path = @"/" + path;
                        }

                        UploadFiles(path);
                        return true;
                    }
                    catch (Exception saveDropBoxException)
                    {
                        // An upload failure is only logged. The list is always buffered so Tick
                        // retries it, and true is returned.
                        LogManager.LogSilentError(saveDropBoxException);
                    }

                    return BufferConnections(connections, true);
                }
                catch (Exception saveException)
                {
                    LogManager.LogSilentError(saveException);
                    // A failure before or during the local write buffers the list only when the
                    // caller asked through saveToInline.
                    return BufferConnections(connections, saveToInline);
                }
            }
            // Reached when SupportLocal holds but Mode is not SelectFile.
            return false;
        }

        private void Revert()
        {
            // Finds the saved data source with the same ID and replaces it with this instance,
            // then saves the options so the new token persists.
            var currentDataSource = OptionManager.Options.DataSourceList.FirstOrDefault(p => p.ID == ID);

            OptionManager.Options.DataSourceList.Remove(currentDataSource);
            OptionManager.Options.DataSourceList.Add(this);

            OptionManager.SaveOptions();
        }

        public static string GetDropboxAccessToken(string appKey)
        {
            // Delegates to the UI service, which returns the token obtained from the user.
            return Kernel.UIService.GetDropboxAccessToken(appKey);
        }

        public string Directory
        {
            get
            {
                // Normalizes on read: null or "" gives "/", "/a" stays "/a", and "a" gives "/a".
                // The setter stores the raw value.
                if (string.IsNullOrEmpty(directory))
                {
                    return @"/";
                }

                if (directory.StartsWith(@"/"))
                {
                    return directory;
                }

                return @"/" + directory;
            }
            set
            {
                directory = value;
            }
        }

        public bool SupportLocal => false;

        public override bool NeedsAutoRefresh
        {
            get
            {
                try
                {
                    // Offline sources never request a refresh.
                    if (IsOffline)
                    {
                        return false;
                    }

                    var client = DropBoxManager.GetDropBoxClient(UserToken);
                    var path = Path.Combine(Directory, FileName).Replace(Path.DirectorySeparatorChar, '/');

                    // Only checks the server time. lastServerModifiedDate is updated by
                    // GetConnections alone, so this keeps returning true until the next read
                    // downloads.
                    var lastModified = GetDropBoxLastModified(client, path);

                    return IsRefreshModified(lastModified);
                }
                catch (Exception ex)
                {
                    // Any failure, including a missing file or an expired token, is logged and
                    // reported as needing a refresh.
                    LogManager.LogSilentError(ex);
                }

                return true;
            }
        }

        private void UploadFiles(string path)
        {
            var client = DropBoxManager.GetDropBoxClient(UserToken);
            using (var stream = new FileStream(FileUtils.Combine(FileManager.CurrentDataSourceDirectory, FileName), FileMode.Open, FileAccess.Read))
            {
                // Uploads the local copy in overwrite mode, with autorename off and the
                // client-modified time set to the local now.
                var upload = client.Files.UploadAsync(path, WriteMode.Overwrite.Instance, false, DateTime.Now, false, null, false, stream);
                // Wait makes this synchronous. Upload failures surface as AggregateException to
                // the caller's catch in SaveConnections.
                upload.Wait();
            }
        }

        public override IImage DashboardImageLarge => ImageResources.DashboardDropBoxLarge;

        public override IImage ImageLarge => ImageResources.DataSourceDropBoxLarge;

        public override IImage ImageSmall => ImageResources.DataSourceDropBoxSmall;
    }
}
