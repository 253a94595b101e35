/*
 * Loads, migrates, holds and saves the application's options and their companion option extension
 * as static state shared by the whole process. LoadOptions (or the lighter PreLoadOptions) goes
 * through LoadOption, which first seeds a missing option file from a legacy copy, a
 * standard-edition backup or the default configuration. It then decrypts and deserializes the
 * file, checks the application lock, migrates the result and falls back to the backup file on any
 * failure. It also adds a default data source and saves when none exist. Every write goes through
 * SaveObjectToFileHelper, which copies the previous file to a backup first. The options file is
 * encrypted and the extension file is not. AllowMultiInstance and IsDpiAwareEnabled search the raw
 * file text instead of Options, so they can be read before anything is loaded.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class OptionManager
    {
        /// <summary>
        /// Only SaveOptions takes this lock, so concurrent option saves cannot interleave writes to
        /// the option file and its backup; loads and extension saves do not use it.
        /// </summary>
        private static readonly object _lock = new object();

        public enum IsDevelopmentComputerOverrideValue
        {
            None,
            True,
            False
        }

        private static IsDevelopmentComputerOverrideValue? _isDevelopmentComputerOverride;

        /// <summary>
        /// Reading the Options getter creates a default Option when nothing is loaded, so this
        /// becomes true after any access to Options, not only after a successful load.
        /// </summary>
        public static bool IsReady => _Options != null;

        private static OptionExtension _OptionExtension;
        private static Option _Options;

        /// <summary>
        /// Backing delegate for OnInitializeOptions. CheckOptionsIntegrity invokes it with the
        /// options as sender when the data source list is empty, instead of adding the default XML
        /// data source.
        /// </summary>
        private static EventHandler _onInitializeOptions;
        private static DateTime _originalOptionsFileNameDateTime;

        public static event EventHandler OnInitializeOptions
        {
            // Lock-free add: combine onto a snapshot and publish it only if the field still holds
            // that snapshot; otherwise retry with the newer value, so concurrent subscriptions are
            // not lost.
            add
            {
                EventHandler tmp;
                EventHandler comparand = _onInitializeOptions;
                do
                {
                    tmp = comparand;
                    EventHandler value2 = (EventHandler)Delegate.Combine(tmp, value);
                    comparand = Interlocked.CompareExchange(ref _onInitializeOptions, value2, tmp);
                }
                while (comparand != tmp);
            }
            // Same compare-and-retry loop as add, using Delegate.Remove, so a concurrent subscribe
            // or unsubscribe is not overwritten.
            remove
            {
                EventHandler tmp;
                EventHandler comparand = _onInitializeOptions;
                do
                {
                    tmp = comparand;
                    EventHandler value2 = (EventHandler)Delegate.Remove(tmp, value);
                    comparand = Interlocked.CompareExchange(ref _onInitializeOptions, value2, tmp);
                }
                while (comparand != tmp);
            }
        }

        /// <summary>
        /// Returns null when ReOpenLastDatasource is set. Otherwise it returns the first data
        /// source flagged IsDefault, or null if none is flagged.
        /// </summary>
        public static BaseConnectionDataSource GetDefaultDataSource()
        {
            if (Options.ReOpenLastDatasource) return null;
            foreach (BaseConnectionDataSource bds in Options.DataSourceList)
            {
                if (bds.IsDefault)
                {
                    return bds;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks the option file text for the serialized element ending rather than deserializing.
        /// A match at index 0 counts as not found, and a missing file gives false.
        /// </summary>
        public static bool AllowMultiInstance =>
            File.Exists(FileManager.CurrentOptionFileName) &&
            readOptionsFileText().IndexOf(@">true</AllowMultiInstance>", StringComparison.Ordinal) > 0;

        /// <summary>
        /// Decrypts with the options key. If decryption throws, the raw text is returned after a
        /// debug log so callers can still search unencrypted files. Errors reading the file itself
        /// are not caught here.
        /// </summary>
        private static string readOptionsFileText()
        {
            string contents = File.ReadAllText(FileManager.CurrentOptionFileName);
            try
            {
                return EncryptionManager.DecryptBasic(contents, defaultOptionsKey);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return contents;
            }
        }

        /// <summary>
        /// Defaults to true when the file is missing or neither value is present. Only an explicit
        /// false element yields false, and a true element found first wins.
        /// </summary>
        public static bool IsDpiAwareEnabled
        {
            get
            {
                string st;
                if (!(File.Exists(FileManager.CurrentOptionFileName))) return true;
                else
                {
                    st = readOptionsFileText();
                }
                if (st.IndexOf(@">true</IsDpiAware>") > 0)
                    return true;

                if (st.IndexOf(@">false</IsDpiAware>") > 0)
                    return false;

                return true;
            }
        }

        public static OptionExtension OptionExtension
        {
            // Created on first read when nothing was loaded, so callers never get null.
            get { return _OptionExtension ?? (_OptionExtension = new OptionExtension()); }
            private set { _OptionExtension = value; }
        }

        public static Option Options
        {
            // Same lazy default as OptionExtension. Note that LoadOption may leave this default in
            // place when no option file exists.
            get { return _Options ?? (_Options = new Option()); }
            private set { _Options = value; }
        }

        /// <summary>
        /// Set by LoadOption to the option file's UTC last-write time before it is read.
        /// </summary>
        public static DateTime OriginalOptionsFileNameDateTime { get => _originalOptionsFileNameDateTime; set => _originalOptionsFileNameDateTime = value; }

        private static string remoteBackupOptionsFilePath
        {
            get
            {
                // Removes "_2015" and turns "x64" into "x86" (case-sensitive), so both builds map
                // to one path; for example "Sub\Tool_2015.x64" becomes "Sub\Tool.x86".
                var tmp = FileUtils.Combine(FileManager.LocalApplicationSubDirectory, ApplicationManager.Descriptor.ExecutableName).Replace(@"_2015", string.Empty).Replace(@"x64", @"x86");

                return FileUtils.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), tmp);
            }
        }

        public static void ApplyImportedOptions(Option importedOptions)
        {
            // Null is ignored. Otherwise the imported object replaces the options in memory and is
            // immediately written encrypted; the option extension is not saved.
            if (importedOptions == null) return;
            _Options = importedOptions;
            SaveOptions();
        }

        public static void BackupCurrentOptionFileName()
        {
            // Overwrites any previous copy named after the option file plus the "BackUp_" suffix.
            // File.Copy throws when the option file does not exist.
            File.Copy(FileManager.CurrentOptionFileName, FileManager.CurrentOptionFileName + @"BackUp_", true);
        }

        /// <summary>
        /// Runs each data source's migration when it returns migration information. The first
        /// exception stops the remaining data sources and is only logged silently, as is a null
        /// argument.
        /// </summary>
        public static void ExecuteLocalDatabaseMigration(Option importedOptions, string sourceFileName)
        {
            try
            {
                //migrate all datasource
                foreach (BaseConnectionDataSource bds in importedOptions.DataSourceList)
                {
                    BaseConnectionDataSource.EditionMigrationFileInformation information = bds.GetMigrationInformation();

                    information?.Migrate();
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }
            
        }

        public static Option LoadImportOption(string fileName = @"")
        {
            // Null or empty names return null without any message.
            if (String.IsNullOrEmpty(fileName)) return null;

            Option option = null;
            try
            {
                // Import files are read as plain serialized XML, without decryption.
                option = LoadOptionsFromFile(fileName);
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown to the user, then null is returned, the same
                // result as an empty file name.
                LogManager.LogSilentError(ex);
                UIService.ShowErrorMessage(MsgResources.UnableToLoadOptionFile);


            }
            return option;
        }
        
        public static void LoadDefaultOption()
        {
            // A missing default configuration leaves Options unchanged.
            if (!File.Exists(FileManager.DefaultConfigurationFileName)) return;

            try
            {
                Options = LoadOptionsFromFile(FileManager.DefaultConfigurationFileName);
            }
            catch (System.InvalidOperationException ex)
            {
                LogManager.LogSilentError(ex);
            }
        }

        public static void LoadOptions()
        {
            // Must run first: the steps below read Options.
            LoadOption();

            LoadOptionExtension();

            LocalizationManager.CurrentLanguage = Options.CurrentLanguage;

            try
            {
                // Only these two proxy types replace the process-wide default web proxy; any other
                // value leaves it untouched. Failures are logged at debug level and loading
                // continues.
                switch (Options.DefaultProxy.ProxySettingType)
                {
                    case ProxySettingType.UseInternetExplorer:
                        System.Net.WebRequest.DefaultWebProxy = ProxyManager.GetDefaultWebProxy();
                        break;

                    case ProxySettingType.UseCustom:
                        System.Net.WebRequest.DefaultWebProxy = ProxyManager.GetCustomWebProxy();
                        break;
                }
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e);
            }
            if (Options.ForceShowSessionListAtStartup)
            {
                // Changed only in memory; it is persisted with the next save.
                Options.ShowSessionSectionPane = true;
            }

            // Other components read these values from here once, so changing Options later does
            // not reach them until this runs again.
            Connection.ConnectionConstructorType = Options.ConnectionConstructorType;
            SerializationManager.UseConnectionLoaderManager = Options.UseConnectionLoaderManager;
        }

        public static void LoadStandardOptions()
        {
            if (!File.Exists(remoteBackupOptionsFilePath)) return;

            try
            {
                // Read unencrypted. On failure the previous Options stays, unless the hash step
                // fails after the assignment.
                Options = LoadOptionsFromFile(remoteBackupOptionsFilePath);
                // Records the MD5 hash of the current option file, not the file just loaded.
                Options.DefaultMD5Hash = FileManager.GetFileMD5Hash(FileManager.CurrentOptionFileName);
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }

        }

        public static void PreLoadOptions()
        {
            // Skips the option extension, proxy and connection settings that LoadOptions applies.
            LoadOption();

            LocalizationManager.CurrentLanguage = Options.CurrentLanguage;


        }

        public static void SaveAllOptions()
        {
            // Options are saved under the lock and encrypted; the extension is saved afterwards,
            // unencrypted and silently.
            SaveOptions();
            SaveOptionExtension();
        }

        public static void SaveOptionExtension()
        {
            // With CollapseOnClose, the remembered opened nodes are cleared before writing, so
            // none are persisted.
            if (Options.CollapseOnClose)
            {
                //clear opened node list on close
                OptionExtension.OpenedNodeListByDataSource.Clear();
            }

            SaveObjectToFileHelper(FileManager.CurrentOptionExtensionFileName,
                FileManager.BackupOptionExtensionFileName, OptionExtension, true);
        }

        public static void SaveOptions(bool forceSave = false)
        {
            lock (_lock)
            {
                // Encrypted and not silent, so the user is told when both write attempts fail.
                SaveObjectToFileHelper(FileManager.CurrentOptionFileName, FileManager.BackupOptionFileName, Options, false, true);
            }            
        }

        public static void SetDataSourceToDefault(Guid datasourceID)
        {
            // Starts as true and is cleared only if an ID matches. With an unknown ID every
            // IsDefault becomes false, so GetDefaultDataSource returns null. Nothing is saved
            // here.
            Options.ReOpenLastDatasource = true;
            foreach (BaseConnectionDataSource bcds in Options.DataSourceList)
            {
                if (bcds.ID == datasourceID)
                {
                    Options.ReOpenLastDatasource = false;
                    bcds.IsDefault = true;
                    continue;
                }
                bcds.IsDefault = false;
            }
        }

        private static void LoadOption()
        {
            bool saveOptions = false;

            // May create the current option file from a legacy, standard-edition or default
            // source, which is why it runs before the existence check.
            TryMandatoryMigrationForOptionsFiles();

            if (File.Exists(FileManager.CurrentOptionFileName))
            {
                var tmp = File.GetLastWriteTimeUtc(FileManager.CurrentOptionFileName);
                OriginalOptionsFileNameDateTime = tmp;

                try
                {
                    // The current option file is always read as encrypted text.
                    Options = LoadOptionsFromFile(FileManager.CurrentOptionFileName, true);

                    // Options protected by the application password: nothing more is read or saved until it unlocks them.
                    if (LockService.IsLocked && !LockService.EnsureApplicationUnlocked(UIService.ShowLoginPassword(UIResources.lblEnterPassword, null)))
                    {
                        // Returning here skips migration, the integrity check and saving, so
                        // locked options are neither changed nor written back, though Options
                        // already holds the loaded object.
                        UIService.ShowErrorMessage(UIResources.lblInvalidPassword);
                        return;
                    }

                    MigrateOptions(Options);
                }
                catch (Exception ex)
                {
                    // Any failure, including decryption with a wrong key or bad XML, falls back to
                    // the backup file.
                    LogManager.LogSilentError(ex);
                    //file is empty?
                    loadBackUpOptions();
                }
            }

            // Also runs when no option file exists. A save happens only when the check added a
            // data source.
            if (CheckOptionsIntegrity(Options))
                saveOptions = true;

            if (saveOptions)
                SaveOptions();
        }

        private static void SaveObjectToFileHelper(string fileName, string backupFileName, object value, bool silent, bool encrypt = false)
        {
            // A null value writes nothing and keeps the existing file.
            if (value == null) return;

            string encryptedContents = string.Empty;
            try
            {
                // The previous valid file is copied to the backup before overwriting. A failed
                // copy is only logged, so the write still happens.
                if (FileUtils.FileIsValid(fileName))
                {
                    try
                    {
                        File.Copy(fileName, backupFileName, true);
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogDebug(ex);
                    }
                }

                if (encrypt)
                {
                    // Options are serialized to a string and encrypted with the options key;
                    // unencrypted values are serialized straight to the file.
                    encryptedContents = EncryptionManager.EncryptBasic(SerializationManager.SaveObjectToString(value), defaultOptionsKey);
                    FileUtils.SaveStringToFile(fileName, encryptedContents);
                    return;
                }

                SerializationManager.SaveObjectToFile(fileName, value);
            }
            catch (UnauthorizedAccessException ex)
            {
                LogManager.LogDebug(ex);
            }
            catch (IOException ex)
            {
                LogManager.LogSilentError(ex);
            }

            // When the file is valid after the first attempt, nothing more is done; otherwise one
            // more write is attempted.
            if (FileUtils.FileIsValid(fileName)) return;

            try
            {
                if (encrypt)
                {
                    // The retry reuses the encrypted text from the first attempt instead of
                    // encrypting again.
                    FileUtils.SaveStringToFile(fileName, encryptedContents);
                    return;
                }

                SerializationManager.SaveObjectToFile(fileName, value);
            }
            catch (UnauthorizedAccessException ex)
            {
                LogManager.LogDebug(ex);
                // The silent flag only controls whether the user sees a message after the second
                // attempt fails.
                if (!silent)
                    UIService.ShowValidationMessage(MsgResources.ErrorInSave);
            }
            catch (IOException ex)
            {
                LogManager.LogDebug(ex);
                if (!silent)
                    UIService.ShowValidationMessage(MsgResources.ErrorInSave);
            }
        }

        private static bool CheckOptionsIntegrity(Option options)
        {
            // Runs on every call, before the data source check.
            ApplicationToolManager.AddDefaultApplicationTools();

            // An existing data source means nothing is added and the caller does not save.
            if (options.DataSourceList.Count != 0)
                return false;

            if (_onInitializeOptions != null)
            {
                _onInitializeOptions(options, EventArgs.Empty);
            }
            else
            {
                // Without subscribers, a local XML data source is added, pointing to
                // Connections.xml in the default data source directory.
                options.DataSourceList.Add(new XmlConnectionDataSource
                {
                    FileName = Path.Combine(FileManager.DataSourceDefaultDirectory, @"Connections.xml"),
                    Name = UIResources.gbLocalDataSource
                });
            }

            // True even when subscribers add nothing, so the caller still saves.
            return true;
        }

        private static void LoadOptionExtension()
        {
            // A missing file keeps the current (possibly lazily created) OptionExtension, and a
            // read failure uses the backup.
            if (File.Exists(FileManager.CurrentOptionExtensionFileName))
            {
                try
                {
                    OptionExtension = (OptionExtension)SerializationManager.LoadObjectFromFile(FileManager.CurrentOptionExtensionFileName, typeof(OptionExtension));
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    //file is empty?
                    loadBackUpOptionExtension();
                }
            }

            // Runs after both the file path and the backup path, handing the stored local
            // overrides string to ConnectionOverrideManager.
            ConnectionOverrideManager.ConnectionLocalOverridesSaverString = OptionExtension.ConnectionLocalOverrides;
        }

        private static void loadBackUpOptionExtension()
        {
            try
            {
                // After this method OptionExtension is always set: from a valid backup, or a new
                // instance when the backup is invalid or fails to load.
                if (FileUtils.FileIsValid(FileManager.BackupOptionExtensionFileName))
                {
                    OptionExtension =
                        (OptionExtension)
                            SerializationManager.LoadObjectFromFile(FileManager.BackupOptionExtensionFileName,
                                typeof(OptionExtension));
                }
                else
                {
                    OptionExtension = new OptionExtension();
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                OptionExtension = new OptionExtension();
            }
        }

        private static void loadBackUpOptions()
        {
            try
            {
                // The backup is read encrypted and migrated like the main file. Without a valid
                // backup, a fresh default Option is used and the failure is logged.
                if (FileUtils.FileIsValid(FileManager.BackupOptionFileName))
                {
                    Options = LoadOptionsFromFile(FileManager.BackupOptionFileName, true);
                    MigrateOptions(Options);
                }
                else
                {
                    // No valid backup file found, create new options
                    Options = new Option();

                    LogManager.LogSilentError(@"Option corrupted or Wrong key");
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                Options = new Option();
            }
        }

        private static void MigrateOptions(Option importedOption)
        {
            if (importedOption == null)
                return;

            // Skips when the stored version is at least the running one. For example, "5.1"
            // against "5.2" migrates and stamps "5.2", so the next load skips. An empty value
            // always migrates, and a malformed value makes Version throw.
            if (!string.IsNullOrEmpty(importedOption.OptionMigrationVersion) &&
                new Version(importedOption.OptionMigrationVersion) >= new Version(ApplicationManager.Version))
            {
                // Options Migration already done
                return;
            }

            foreach (Connection connection in importedOption.Templates)
            {
                // Every template becomes local and unshared.
                connection.SharedTemplate = false;
                connection.LocalTemplate = true;
            }

            DataSourceManager.MigrateDataSources(importedOption.DataSourceList);

            // These registration checks act on the Options property. The name is cleared when it
            // equals this fixed value in the enterprise edition.
            if (Options.RegistrationName == "24a5bb2e-a750-48df-8c2c-74b62b4eca96"
                && RegistrationManager.IsEnterpriseEdition)
            {
                Options.RegistrationName = string.Empty;
            }

            if (!string.IsNullOrEmpty(Options.RegistrationSerial) && License.IsInvalid(Options.RegistrationSerial))
            {
                // A non-empty serial that License reports invalid is cleared.
                Options.RegistrationSerial = string.Empty;
            }

            importedOption.IncludeOnlyFavoriteOnlyInFilter = false;

            //Fix an invalid value of option 

            if (importedOption.BatchOpenWaitInterval <= 0)
            {
                // Non-positive wait intervals are reset to 300; positive ones are kept.
                importedOption.BatchOpenWaitInterval = 300;
            }
            importedOption.DataSourceList.ForEach(ds => ds.Migrate());
            // Stamped last, so an exception earlier in the method leaves the old version and
            // migration runs again on the next load.
            importedOption.OptionMigrationVersion = ApplicationManager.Version;
        }

        private static void migrateToStandardEdition()
        {
            // Walks backwards so removing an item does not skip the next one. For example, with [A
            // enterprise, B], index 1 migrates B, then index 0 removes A.
            for (int i = Options.DataSourceList.Count - 1; i >= 0; i -= 1)
            {
                BaseConnectionDataSource s = Options.DataSourceList[i];

                if (s.IsEnterpriseDataSource)
                {
                    Options.DataSourceList.Remove(s);
                }
                else
                {
                    s.MigrateStandardEdition();
                }
            }
        }

        private static void TryMandatoryMigrationForOptionsFiles()
        {
            // Only acts when the current option file is missing.
            if (File.Exists(FileManager.CurrentOptionFileName)) return;

            FileManager.OptionSourceEnum tmp = FileManager.OptionSource;

            switch (tmp)
            {
                // Prefers the legacy raw file for the configured source, then the root file. Other
                // sources copy nothing.
                case FileManager.OptionSourceEnum.LocalApplicationSettings:
                    if (File.Exists(FileManager.LocalOptionFileNameRaw))
                        File.Copy(FileManager.LocalOptionFileNameRaw, FileManager.CurrentOptionFileName);
                    else if (File.Exists(FileManager.RootOptionFileName))
                        File.Copy(FileManager.RootOptionFileName, FileManager.CurrentOptionFileName);
                    break;

                case FileManager.OptionSourceEnum.RoamingApplicationSettings:
                    if (File.Exists(FileManager.LocalRoamingOptionFileNameRaw))
                        File.Copy(FileManager.LocalRoamingOptionFileNameRaw, FileManager.CurrentOptionFileName);
                    else if (File.Exists(FileManager.RootOptionFileName))
                        File.Copy(FileManager.RootOptionFileName, FileManager.CurrentOptionFileName);
                    break;
            }

            // A completed standard-edition migration already wrote the option file, so the default
            // configuration is not applied.
            if (TryMigrateToStandardEdition())
                return;

            CreateOptionIfNecessary();
        }

        private static bool TryMigrateToStandardEdition()
        {
            // Requires the free edition, a current option path containing the local application
            // directory (substring check), and an existing remote backup file.
            if (RegistrationManager.IsFreeEdition == false)
                return false;

            if (FileManager.CurrentOptionFileName.Contains(FileManager.LocalApplicationDirectory) == false)
                return false;


            if (File.Exists(remoteBackupOptionsFilePath) == false)
                return false;

            LoadStandardOptions();

            // Enterprise Options -> Free
            migrateToStandardEdition();
            SaveOptions();
            return true;
        }

        private static void CreateOptionIfNecessary()
        {
            // Needs both a missing option file and an existing default configuration.
            if (File.Exists(FileManager.CurrentOptionFileName)) return;
            if (!File.Exists(FileManager.DefaultConfigurationFileName)) return;

            LoadDefaultOption();

            // Records the default configuration's MD5 hash. The result is then saved encrypted as
            // the current file, which LoadOption reads next.
            Options.DefaultMD5Hash = FileManager.GetFileMD5Hash(FileManager.DefaultConfigurationFileName);

            SaveOptions();

        }

        /// <summary>
        /// Used for every encrypted option read and write. With a different key, existing files
        /// fail to decrypt, so LoadOption falls back to the backup and then to a fresh Option.
        /// </summary>
        private static string defaultOptionsKey => @"DVLS_Enterprise";

        private static Option LoadOptionsFromFile(string fileName, bool legacyEncryptionKey = false)
        {
            // Callers pass true for the current and backup option files. Import, default
            // configuration and remote backup files are read as plain serialized XML.
            if (legacyEncryptionKey)
            {
                var encryptedContents = File.ReadAllText(fileName);

                var serializedContents = EncryptionManager.DecryptBasic(encryptedContents, defaultOptionsKey);

                return SerializationManager.LoadObjectFromString<Option>(serializedContents);
            }
            else
            {
                return (Option)SerializationManager.LoadObjectFromFile(fileName, typeof(Option));
            }
        }
    }
}
