/*
 * Turns RDMS connection entities into Connection objects for loading, and provides the stopwatch,
 * logging and settings helpers around that load. realProcessConnectionForLoad maps each entity to
 * a DatabaseConnectionInformation and decrypts and deserializes the whole batch in one call. It
 * then walks the batch and keeps unchanged cache entries as light placeholders, while deserialized
 * connections get their server-side fields copied over. The stopwatch factories nest the timers of
 * one load under a shared parent. Ignored system messages are kept in the shared option list, one
 * entry per hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Helpers;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Resources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models.DPS;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
    {
        /// <summary>
        /// Root timer for option loading; it is turned on only when the All debug level is active.
        /// </summary>
        private static DebugStopwatch tLoadOptionTotal()
        {
            return DebugStopwatchManager.Create("LoadOptionTotal ", DebugStopwatchManager.IsDebugLevel(DebugLevel.All), ProfilerLevel.RDMS);
        }

        private static DebugStopwatch tLoadOptionStorageRDMS(DebugStopwatch parent)
        {
            return _tLoadOptionTotal(LogResource.LoadOptionDetailStorageRDMS, parent);
        }

        private static DebugStopwatch tLoadOptionAdditionals(DebugStopwatch parent)
        {
            return _tLoadOptionTotal(LogResource.LoadOptionDetailAdditionals, parent);
        }

        /// <summary>
        /// Looks for an entry whose ID is built from the hash plus the day, for example "(ID-" +
        /// hash + day/month/year + ")". Because "/" in a .NET custom format is the culture's date
        /// separator, the ID text depends on culture. A match is returned at once. With
        /// removeIfFound set and no match, nothing changes and null comes back. Otherwise every
        /// entry containing the hash, such as one from an earlier day, is removed before the new
        /// one is added, so one entry per hash remains.
        /// </summary>
        private static IgnoredSystemMessageInfo tryFoundIgnoredSystemInfo(string hash, DateTime evaluatedTime, bool removeIfFound)
        {
            string dbID = "(ID-" + hash + evaluatedTime.ToString(@"dd/MM/yyyy") + ")";
            {
                foreach (IgnoredSystemMessageInfo existInfo in OptionManager.OptionExtension.IgnoredSystemMessageList)
                {
                    if (existInfo.DBID == dbID)
                    {
                        return existInfo;
                    }
                }
            }

            if (removeIfFound)
            {
                return null;
            }

            OptionManager.OptionExtension.IgnoredSystemMessageList.RemoveAll(i => i.DBID.Contains(hash));
            var newHashInfo = new IgnoredSystemMessageInfo(dbID);
            OptionManager.OptionExtension.IgnoredSystemMessageList.Add(newHashInfo);
            return newHashInfo;
        }

        /// <summary>
        /// Child timer under the given parent. When the All debug level is on, "Total" is appended
        /// to its name.
        /// </summary>
        private static DebugStopwatch _tLoadOptionTotal(string child, DebugStopwatch parent)
        {
            return DebugStopwatchManager.Create(child + (DebugStopwatchManager.IsDebugLevel(DebugLevel.All) ? "Total" : ""), parent, false, false, ProfilerLevel.RDMS);
        }

        private static DebugStopwatch tLoadOptionAdditionalsDebugPreferences()
        {
            return DebugStopwatchManager.Create(LogResource.LoadOptionDetailDebugPreferences, DebugStopwatchManager.IsDebugLevel(DebugLevel.All), ProfilerLevel.RDMS);
        }

        private static DebugStopwatch tParsing(DebugStopwatch parent)
        {
            return _tLoadOptionTotal("Parsing", parent);
        }

        /// <summary>
        /// Depth-first walk that points every descendant back at its direct parent. Recursion goes
        /// as deep as the tree.
        /// </summary>
        private static void perocolateRDMSEntrySummaryParent(EntrySummary parent)
        {
            foreach (EntrySummary es in parent.Children)
            {
                es.Parent = parent;
                perocolateRDMSEntrySummaryParent(es);
            }
        }

        /// <summary>
        /// Fixed tag identifying this class.
        /// </summary>
        private static string logTypeFinder()
        {
            return "[RDMSConnectionDataSource]";
        }

        #region ProtectedMethods

        #region CreateSubDataSource

        /// <summary>
        /// Factory override so the base data source uses the RDMS-specific state handling.
        /// </summary>
        protected override StateSubDataSource CreateStateSubDataSource()
        {
            return new RDMSStateSubDataSource();
        }

        protected override TodoSubDataSource CreateTodoSubDataSource()
        {
            return new RDMSTodoSubDataSource();
        }

        #endregion

        #region Save Optimization

        /// <summary>
        /// Saving is delegated to the client in a single call that carries all licenses.
        /// </summary>
        protected override Entities.BaseResultEntity SaveLicense(DataSourceLicense[] licenses)
        {
            return this.Client.SaveLicenses(licenses);
        }
        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Resumes the given stopwatch for the duration of the check, so logging time is counted in
        /// the deserialization timer, then pauses it again. Logging happens only in super debug
        /// mode at the System_Debug level, and only for items with no deserialized Connection.
        /// </summary>
        private static void verboseLogObject(Guid idObject, DatabaseConnectionInformation dbci, DebugStopwatch dbgStopWatch)
        {
            dbgStopWatch.Run(false);
            if (RemoteDesktopManagerTime.SuperDebugMode && OptionManager.Options.IsDebugLevel(DebugLevel.System_Debug))
            {
                Connection c = dbci.Connection;
                if (c is null)
                {
                    // Falls back from Data to Value, then to a placeholder, so the log line always
                    // shows something.
                    string data = dbci.Data;
                    if (string.IsNullOrEmpty(data))
                    {
                        data = dbci.Value;
                        if (string.IsNullOrEmpty(data))
                        {
                            data = "{no value}";
                        }
                    }

                    // Text of 1173 characters or more is cut to 1173 and "..." is added, so a
                    // string exactly 1173 long also gets the suffix.
                    if (data.Length >= 1173)
                    {
                        data = data.Substring(0, 1173) + "...";
                    }

                    LogManager.LogDebug(string.Format(@"RDMS --> ObjectID: ({0}) Object Data: ({1}) IsDecrypte: ({2})", idObject, data, string.IsNullOrEmpty(dbci.Data)? "IsDecrypted=False" : "IsDecrypted=True"), DebugLevel.System_Debug);
                }
            }
            dbgStopWatch.Pause();
        }

        /// <summary>
        /// Logs two counts: all connections, and those whose metadata has a macro connection ID.
        /// </summary>
        private static void verboseLogMulitpleObject(List<Connection> data)
        {
            string indentMessage = "Connection's count";
            {
                LogManager.LogDebug(DebugStopwatchManager.IndentMessage(indentMessage, data.Count()), DebugLevel.System_Debug);
            }

            indentMessage = "Connection's count detail";
            {
                LogManager.LogDebug(DebugStopwatchManager.IndentMessage(indentMessage, data.Count(c => c.MetaData.MacroConnectionID != null)), DebugLevel.System_Debug);
            }
        }

        /// <summary>
        /// Keeps the source entity in Object so the caller can cast it back after batch decryption.
        /// A missing repository ID maps to the default repository ID string, and the entity's Data
        /// goes into Value.
        /// </summary>
        private static DatabaseConnectionInformation toDatabaseConnectionInformation(RDMSConnectionDatabaseConnectionInformationEntity information)
        {
            return new DatabaseConnectionInformation()
            {
                ConnectionID = information.Entity.ID,
                RepositoryID = !information.Entity.RepositoryID.HasValue ? RepositoryManager.DefaultRepositoryIDString : information.Entity.RepositoryID.ToString(),
                Value = information.Entity.Data,
                Object = information,
                SecurityGroup = information.Entity.SecurityGroup,
                AttachmentCount = information.Entity.AttachmentCount,
                AttachmentPrivateCount = information.Entity.AttachmentPrivateCount,
                TodoOpenCount = information.Entity.TodoOpenCount,
                HandbookCount = information.Entity.HandbookCount,
            };
        }

        #region GET USER

        /// <summary>
        /// Any path that yields no settings falls back to defaults: a null source, an empty
        /// Settings string, or deserialization returning null.
        /// </summary>
        private static DataSourceSettings processDataSourceSetting(Entities.DataSourceSettingsEntity source)
        {
            if (source is null)
            {
                return new DataSourceSettings();
            }

            DataSourceSettings dss = string.IsNullOrEmpty(source.Settings)? null : SerializationManager.LoadObjectFromString<DataSourceSettings>(source.Settings);
            if (dss is null)
            {
                dss = new DataSourceSettings();
            }

            // Forced off whatever the stored settings say.
            dss.AllowVirtualGroups = false;

            return dss;
        }

        #endregion
        #endregion

        /// <summary>
        /// With Windows authentication, the current Windows account's SID is hashed instead of the
        /// given name. The given name is used when Windows authentication is off or no SID is
        /// available.
        /// </summary>
        private string getHashUserName(string username)
        {
            if (GetWindowsAuthentication())
            {
                var ws = System.Security.Principal.WindowsIdentity.GetCurrent();
                if (ws.User != null)
                {
                    var cUserName = ws.User.Value;
                    return EncryptionManager.CreateHash(cUserName);
                }

            }
            return EncryptionManager.CreateHash(username);
        }

        /// <summary>
        /// Appends to the caller's list without clearing it. All four timers share tTotal as
        /// parent.
        /// </summary>
        private void realProcessConnectionForLoad(IEnumerable<RDMSConnectionDatabaseConnectionInformationEntity> source, List<Connection> result)
        {
            RDMSConnectionDatabaseConnectionInformationEntity databaseConnection = null;
            Entities.ConnectionInfoEntity entity = null;

            using (DebugStopwatch tTotal = tLoadOptionAdditionalsDebugPreferences())
            {
                using (DebugStopwatch tAdditionals = tLoadOptionAdditionals(tTotal))
                {
                    using (DebugStopwatch tStorage = tLoadOptionStorageRDMS(tTotal))
                    {
                        using (DebugStopwatch tDeserialization = tParsing(tTotal))
                        {
                            List<DatabaseConnectionInformation> source1 = source.Select(toDatabaseConnectionInformation).ToList();

                            // Decrypts the whole batch at once, before the loop reads each item's
                            // Data and Connection.
                            DatabaseConnectionInformation.DecryptAndDeserializeData(this, source1);

                            foreach (DatabaseConnectionInformation item in source1)
                            {
                                // Recovers the entity stored in Object and gives it the freshly
                                // deserialized Connection.
                                databaseConnection = (RDMSConnectionDatabaseConnectionInformationEntity)item.Object;
                                databaseConnection.Connection = item.Connection;
                                entity = databaseConnection.Entity;

                                // An unchanged cache entry with no data skips deserialization
                                // handling and the ignore check. It is added as a placeholder
                                // built only from entity metadata.
                                if (string.IsNullOrEmpty(item.Data) && entity.IntelligentCacheAction == IntelligentCacheAction.Unchanged)
                                {
                                    Connection c1 = new Connection()
                                    {
                                        ID = entity.ID,
                                        SecurityGroup = entity.SecurityGroup,
                                        Name = entity.MetaData.Name,
                                        Group = entity.MetaData.Group,
                                        ConnectionType = entity.MetaData.ConnectionType,
                                        IsPrivate = entity.IsPrivate,
                                        RepositoryID = !entity.RepositoryID.HasValue ? RepositoryManager.DefaultRepositoryIDString : entity.RepositoryID.ToString(),
                                        IntelligentCacheAction = entity.IntelligentCacheAction,
                                    };
                                    result.Add(c1);
                                    continue;
                                }

                                verboseLogObject(entity.ID, item, tDeserialization);

                                // When checkIgnoredFlag returns false the item is dropped from the
                                // result.
                                if (!checkIgnoredFlag(databaseConnection, tAdditionals, tStorage, tDeserialization))
                                {
                                    continue;
                                }

                                Connection connection = databaseConnection.Connection;

                                // Items whose deserialization produced no Connection are left out.
                                if (connection != null)
                                {
                                    // Server-side identity, security group, cache action and
                                    // privacy flag always override the deserialized values.
                                    connection.ID = entity.ID;
                                    connection.SecurityGroup = entity.SecurityGroup;

                                    // Name and Group are replaced only when the metadata has a
                                    // value, so an empty metadata field keeps the deserialized
                                    // one.
                                    if (!string.IsNullOrEmpty(entity.MetaData.Name))
                                    {
                                        connection.Name = entity.MetaData.Name;
                                    }

                                    if (!string.IsNullOrEmpty(entity.MetaData.Group))
                                    {
                                        connection.Group = entity.MetaData.Group;
                                    }

                                    connection.IntelligentCacheAction = entity.IntelligentCacheAction;
                                    connection.IsPrivate = entity.IsPrivate;

                                    result.Add(connection);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Timer for the UI part of option loading, controlled by the same All debug level check as
        /// the root timer.
        /// </summary>
        private static DebugStopwatch tLoadOptionStorageUI()
        {
            return DebugStopwatchManager.Create(LogResource.LoadOptionDetailStorageUI, DebugStopwatchManager.IsDebugLevel(DebugLevel.All), ProfilerLevel.RDMS);
        }
    }
}
