/*
 * Keeps the connection list in a single file, either the XML format or an older read-only import
 * format, and rewrites the whole file on every change. Reads and writes go through FullFileName,
 * which resolves FileName against the data-sources directory and caches the result. Between
 * BeginBatch and EndBatch, edits go to an in-memory list, and SaveData writes nothing until the
 * outermost EndBatch. After each XML read, the file size and last-write time are cached so
 * HasSessionChanged can tell whether the file changed. A nested class moves the file next to the
 * options file during edition migration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using Core.Graphics;

using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business.Importers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;


namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    [System.Xml.Serialization.XmlSerializerAssemblyAttribute("Services.XmlSerializers")]
    public class XmlConnectionDataSource : BaseXmlConnectionDataSource
    {
        #region properties

        public override IImage DashboardImageLarge { get { return ImageResources.DashboardXmlLarge; } }

        public override IImage ImageLarge { get { return ImageResources.DataSourceXMLLarge; } }

        public override IImage ImageSmall { get { return ImageResources.DataSourceXMLSmall; } }

        public override bool AllowCustomImageDefaultValue { get { return false; } }

        public bool AutoRefresh { get; set; }

        public override DataSourceType DataSourceType { get { return DataSourceType.XML; } }

        public override DataSourceUsage DataSourceUsage { get { return DataSourceUsage.IO; } }

        [System.Xml.Serialization.XmlIgnore]
        public override bool DefaultSettingsRequired { get { return string.IsNullOrWhiteSpace(FileName); } }

        public string FileName { get; set; }

        public string FullFileName
        {
            get
            {
                if (string.IsNullOrEmpty(fullFileName) || fullFileNameSource != FileName)
                {
                    fullFileNameSource = FileName;
                    // Environment.SpecialFolder.CommonApplicationData.ToString() gives the enum
                    // member's name text, not a folder path. So this branch matches names that
                    // start with that literal word.
                    if (FileName.Contains(Constants.XmlWebFull) || FileName.Contains(Constants.XmlOneDrive) || FileName.StartsWith(Environment.SpecialFolder.CommonApplicationData.ToString()))
                    {
                        fullFileName = FileManager.GetFullPath(FileName);
                    }
                    else
                    {
                        // Path.Combine returns FileName unchanged when it is already rooted, so
                        // absolute paths such as the default or migrated ones pass through as they
                        // are.
                        fullFileName = Path.Combine(FileManager.GetDataSourcesDirectory(), FileName);
                    }
                }
                return fullFileName;
            }
        }

        public override OfflineMode OfflineMode { get { return OfflineMode.ReadAndWrite; } }

        public override bool SupportBackup { get { return true; } }

        public override bool SupportMasterKey { get { return true; } }

        public override bool SupportOfflineMode { get { return false; } }

        public override string SvgName
        {
            get { return SvgNames.XML; }
        }

        public override string TypeName { get { return BusinessResources.DataSourceType_XML; } }

        /// <summary>
        /// Holds the working list while a batch is open. It is shared by BeginBatch,
        /// DeleteConnection, DoSave and EndBatch.
        /// </summary>
        protected List<global::Daldevel.RemoteDesktopManager.Business.Connection> BatchConnections { get { return batchConnections; } set { batchConnections = value; } }

        #endregion

        #region methods
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            // Values are copied from this instance into the argument, not the other way around.
            if (dataSource is XmlConnectionDataSource ds)
            {
                ds.FileName = FileName;
                ds.AutoRefresh = AutoRefresh;
            }
        }

        public override void BeginBatch()
        {
            // Only the outermost BeginBatch reloads the list from disk. Nested calls keep the
            // edits already made in memory.
            if (!IsInBatch)
            {
                //Load batch Lists
                BatchConnections.Clear();
                Connection[] connectionList = GetConnections();
                BatchConnections.AddRange(connectionList);
            }
            base.BeginBatch();
        }

        public override bool DeleteConnection(Connection connection)
        {
            List<Connection> localBatchConnections;
            // In a batch the removal edits the shared list, and SaveData returns true without
            // writing. Outside a batch the file is read, the connection is removed and the file is
            // rewritten.
            if (IsInBatch)
            {
                localBatchConnections = BatchConnections;
            }
            else
            {
                localBatchConnections = new List<Connection>();
                Connection[] connectionList = GetConnections();
                if (!ArrayUtils.IsNullOrEmpty(connectionList))
                {
                    localBatchConnections.AddRange(connectionList);
                }
            }

            DoRemove(localBatchConnections, connection);
            return SaveData(localBatchConnections);
        }

        public override void EndBatch()
        {
            // The base call runs first because SaveData returns early while IsInBatch is still
            // true. Only when the last batch level closes is the accumulated list written.
            base.EndBatch();

            if (IsInBatch == false)
            {
                SaveData(BatchConnections);
            }
        }

        public override Connection[] GetConnections()
        {
            using (var debug = DebugStopwatchManager.Create("XmlConnectionDataSource: GetAndCacheConnections", DebugSettings.Instance().DataSourceProfiler, DebugSettings.Instance().ProfilerLevel))
            {
                // A missing file gives an empty array instead of an error. The profiler scope
                // covers only the existence check and the load.
                if (File.Exists(FullFileName))
                    return LoadData();
            }

            return new Connection[0];
        }


        public override string GetDataSourceFileName()
        {
            return FullFileName;
        }

        public override DataSourceSettings GetDataSourceSettings()
        {
            var result = base.GetDataSourceSettings();

            // The extension is lowercased here, so the three legacy extensions match in any case.
            // For those files, local specific settings are turned off and local favorites are
            // disabled.
            var extension = Path.GetExtension(FullFileName.ToLower());
            result.AllowLocalSpecificSettings = extension != Constants.SourceFileExtensionRTS9 && extension != Constants.SourceFileExtensionRTS10 && extension != Constants.SourceFileExtensionRTS11;
            result.DisableLocalFavorites = !result.AllowLocalSpecificSettings;

            return result;
        }

        public override EditionMigrationFileInformation GetMigrationInformation()
        {
            return new XmlEditionMigrationFileInformation(this);
        }

        public override bool HasSessionChanged()
        {
            // Reports a change when the file is gone, when nothing has been cached yet (size 0,
            // which also holds for an empty file), or when size or write time differ. For example,
            // with 2048 bytes cached, an outside write that makes the file 2100 bytes returns
            // true. SaveData does not refresh the cache, so after this class writes the file this
            // returns true until the next XML read.
            return File.Exists(FullFileName) == false
                || cacheFileSize == 0
                || cacheFileSize != Utils.FileUtils.GetFileSize(FullFileName)
                || cacheFileLastWriteTime != File.GetLastWriteTime(FullFileName);
        }

        public override bool Initialize()
        {
            if (base.Initialize())
            {
                // An existing file counts as initialized. Otherwise an empty list is saved to
                // create the file.
                if (File.Exists(FullFileName))
                    return true;

                var pwdPrompt = PromptForMasterKeyPassword;

                SecureString pwd = MasterKey;

                PromptForMasterKeyPassword = false;
                MasterKey = StringUtils.EmptySecureString;

                MasterKey = pwd;

                PromptForMasterKeyPassword = pwdPrompt;


                SaveData(new List<global::Daldevel.RemoteDesktopManager.Business.Connection>());// That raise an exception if it cant write, so it can never crash
                return true;
            }
            return false;
        }

        public override void Migrate()
        {
            base.Migrate();

            // Makes sure a migrated data source ends up in read-and-write offline mode.
            if (OfflineMode != OfflineMode.ReadAndWrite)
                OfflineMode = OfflineMode.ReadAndWrite;
        }

        public override bool MigrateStandardEdition()
        {
            try
            {
                // Environment variables are expanded before the path is made absolute. The
                // destination keeps the source's file name inside the local application directory.
                string sourceFilePath = Path.GetFullPath(VariableManager.ExpandEnvironmentVariables(FileName));
                string destinationFilePath = Path.GetFullPath(VariableManager.ExpandEnvironmentVariables(Utils.FileUtils.Combine(FileManager.LocalApplicationDirectory, Path.GetFileName(sourceFilePath))));

                if (CanMigrateStandardFile(sourceFilePath, destinationFilePath))
                {
                    // Copies without overwrite, so an existing destination throws. That exception
                    // is logged silently and the method returns false, leaving FileName unchanged.
                    File.Copy(sourceFilePath, destinationFilePath);
                    FileName = destinationFilePath;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return false;
            }
        }

        public override bool? RestoreConnections(Connection[] connections)
        {
            // The given connections replace the whole file content; nothing is merged with what is
            // on disk.
            var localConnectionList = new List<Connection>(connections);
            return SaveData(localConnectionList);
        }

        public override bool? SaveConnection(Connection connection)
        {
            using (var debug = DebugStopwatchManager.Create("XmlConnectionDataSource: SaveConnection", DebugSettings.Instance().DataSourceProfiler, DebugSettings.Instance().ProfilerLevel))
            {
                try
                {
                    return DoSave(connection);
                }
                catch (IOException)
                {
                    if (UIService.ShowYesNoQuestionMessage(MsgResources.UnableToSaveLockedByAnotherProcess) == DialogMessageResponse.Yes)
                    {
                        return DoSave(connection);
                    }
                    throw;
                }
            }
        }

        public override void SetDefaultSettings()
        {
            base.SetDefaultSettings();

            // The default path is rooted, so FullFileName uses it unchanged.
            FileName = Path.Combine(FileManager.DataSourceDefaultDirectory, Constants.ConnectionsFileName);
        }

        protected virtual Connection[] LoadData()
        {
            var extension = Path.GetExtension(FullFileName);
            // This comparison is case-sensitive, unlike the one in GetDataSourceSettings. An
            // extension in a different case falls through to the XML reader.
            switch (extension)
            {
                case Constants.SourceFileExtensionRTS9:
                case Constants.SourceFileExtensionRTS10:
                case Constants.SourceFileExtensionRTS11:
                    return ReadOldFile();
            }

            string xml = Utils.FileUtils.ReadAllText(FullFileName);
            return ReadXmlAndCacheValues(xml);
        }

        protected virtual bool SaveData(List<Connection> list)
        {
            // Inside a batch, saving is deferred to EndBatch and reported as successful.
            if (IsInBatch)
            {
                return true;
            }

            // An empty list is not written while Loaded is false, so the file is left as it is and
            // true is returned.
            if ((list.Count == 0) && (Loaded == false))
            {
                return true;
            }

            string directory = Path.GetDirectoryName(FullFileName);
            // A path with no directory part cannot be saved: the user sees an error and false is
            // returned.
            if (string.IsNullOrEmpty(directory))
            {
                UIService.ShowErrorMessage(MsgResources.UnableToSaveTheFileDirectoryDoesNotExistCrLfCrLf + directory, false);
                return false;
            }

            // An empty serialization result aborts the save before any directory is created or any
            // file is touched.
            string localXml = WriteXml(list.ToArray());
            if (string.IsNullOrEmpty(localXml))
            {
                return false;
            }

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Rewrites the whole file with the serialized list; no partial update is made.
            File.WriteAllText(FullFileName, localXml);

            return true;
        }


        private List<Connection> batchConnections = new List<Connection>();

        private DateTime cacheFileLastWriteTime;
        private long cacheFileSize;

        private string fullFileName;

        [NonSerialized]
        private string fullFileNameSource;

        private bool? DoSave(Connection connection)
        {
            List<Connection> connections;
            // The working list is either the shared batch list or a fresh copy of the file's
            // current connections.
            if (IsInBatch)
            {
                //When in batch mode, we save the whole file for performance.  And we catched the global save to reduce unnecessary disk activity.
                connections = BatchConnections;
            }
            else
            {
                //Load full connection list
                connections = new List<Connection>();
                Connection[] connectionList = GetConnections();
                if (!ArrayUtils.IsNullOrEmpty(connectionList))
                {
                    connections.AddRange(connectionList);
                }
            }

            // Any existing entry for the connection is removed before the connection is appended.
            // An edited connection therefore replaces its old copy instead of being duplicated. A
            // null connection only goes through removal.
            var deleted = DoRemove(connections, connection);

            if (connection != null)
            {
                connections.Add(connection);
            }

            var savedSuccessful = SaveData(connections);

            // Returns false when the connection was new and the save succeeded, true when an
            // existing entry was replaced and the save succeeded, and null when the save failed.
            // For example, saving a new connection outside a batch ends with DoRemove false and
            // SaveData true, so the result is false.
            if (!deleted && savedSuccessful)
            {
                return false;
            }
            else if (deleted && savedSuccessful)
            {
                return true;
            }
            else
            {
                return null;
            }
        }

        private Connection[] ReadOldFile()
        {
            // Legacy-format files are marked read-only before import. Changes are therefore not
            // written back in that format.
            IsReadOnly = true;

            switch (Path.GetExtension(FullFileName))
            {
                case Constants.SourceFileExtensionRTS9:
                    return RoyalTSImporter.Import(FullFileName);
                case Constants.SourceFileExtensionRTS10:
                    return RoyalTSV2Importer.Import(FullFileName);
                case Constants.SourceFileExtensionRTS11:
                    return RoyalTSV3Importer.Import(FullFileName);
            }

            // An extension that matches none of the legacy cases gives an empty list.
            return new Connection[0];
        }

        private Connection[] ReadXmlAndCacheValues(string xml)
        {
            Connection[] result = ReadXml(xml);
            // Size and write time are read after parsing; HasSessionChanged compares against them.
            cacheFileSize = Utils.FileUtils.GetFileSize(FullFileName);
            cacheFileLastWriteTime = File.GetLastWriteTime(FullFileName);
            return result;
        }


        #endregion

        #region Nested classes

        #region XmlEditionMigrationFileInformation

        public class XmlEditionMigrationFileInformation : EditionMigrationFileInformation
        {

            #region Implements

            public XmlEditionMigrationFileInformation(BaseConnectionDataSource dataSource) : base(dataSource)
            {

                // If the data source is not an XML data source, or a folder or file name is empty,
                // Source and Destination are left unset. Migrate then copies nothing.
                if (!(Datasource is XmlConnectionDataSource xmlConnectionDataSource))
                    return;

                string migrationFolder = Path.GetDirectoryName(FileManager.CurrentOptionFileName);
                string fileName = Path.GetFileName(xmlConnectionDataSource.FileName);

                if (string.IsNullOrEmpty(migrationFolder) || string.IsNullOrEmpty(fileName))
                    return;

                // The target keeps the data file's name but moves it into the folder of the
                // current options file.
                Destination = Path.Combine(migrationFolder, fileName);
                Source = xmlConnectionDataSource.FullFileName;
            }

            public override void Migrate()
            {
                base.Migrate();

                if (Datasource is XmlConnectionDataSource xmlConnectionDataSource)
                {
                    // A copy is made only when both paths are set and differ, so a file already in
                    // place is left as it is.
                    if (string.IsNullOrEmpty(Source) == false && string.IsNullOrEmpty(Destination) == false && Source != Destination)
                    {
                        bool overwrite = false;

                        if (IsConflicted)
                        {
                            string message = string.Format(MsgResources.TheFileXAlreadyExistsInTheDestinationFolderWhatWillYouDoWithIt, Path.GetFileName(Source));
                            // Only a Yes answer overwrites a conflicting file. Any other answer
                            // skips both the copy and the change to FileName.
                            if (UIService.ShowYesNoCancelMessage(null, message, MsgResources.OverwriteTheFile, MsgResources.SkipTheFile) == UIDialogResult.Yes)
                            {
                                overwrite = true;
                            }
                        }

                        if (!IsConflicted || overwrite)
                        {
                            File.Copy(Source, Destination, overwrite);
                            // The data source is repointed to the copied file only after the copy
                            // returns without throwing.
                            xmlConnectionDataSource.FileName = Destination;
                        }

                    }
                }
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
