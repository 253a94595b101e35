using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Provide basic functionality for any RDM database like objects.  
    /// </summary>
    public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
    {
#if DUPLICATE_MEMBERS // also in Daldevel.RemoteDesktopManager.Business/DataSources/DatabaseConnectionDataSource.cs: one copy builds
        public override bool CachingEnabled
        {
            get { return true; }
        }

        public string CurrentLoggedUserName
        {
            get { return SecurityManager.CurrentLoggedUserName; }
        }

        /// <summary>
        /// Provider used to gather information about security provider
        /// </summary>
        public ISecurityProvider SecurityProvider { get; set; }

        public virtual string SQLTablePrefix { get { return string.Empty; } }
#endif
        internal virtual string TableConnection { get { return "MainConnectionTable"; } }
        internal virtual string TableUserRoaming { get { return "UserRoaming"; } }
#if DUPLICATE_MEMBERS // also in Daldevel.RemoteDesktopManager.Business/DataSources/DatabaseConnectionDataSource.cs: one copy builds
        protected virtual bool SupportAttachmentCount { get { return true; } }
        protected virtual bool SupportHandbookCount { get { return true; } }
        protected virtual bool SupportTodoOpenCount { get { return true; } }
#endif

        private void FixTableSecurityFilter(IDbCommand cmd, bool forceRemove = false)
        {
            if (cmd != null)
            {
                if (IsAdvancedDataSource)
                {
                    if (this.Security != null && this.Security.IsRepositorySupported && !forceRemove)
                    {
                        string tablefilter = string.Format("SecurityAttribute = {0}_SecurityAttribute", this.SQLTablePrefix);

                        cmd.CommandText = cmd.CommandText.Replace("SecurityAttribute = xxSecurityAttributexx", tablefilter);
                        AddParameter(cmd, "xxone", GetGuidValue(this.RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID));
                    }
                    else
                    {
                        cmd.CommandText = cmd.CommandText.Replace("SecurityAttribute = xxSecurityAttributexx", string.Empty);
                    }
                }
            }
        }

        private void FixTableSecurityFilterSystem(IDbCommand cmd, ref string tablefilter, Guid id)
        {
            if (cmd != null)
            {
                if (IsAdvancedDataSource)
                {
                    if (this.Security != null && this.Security.IsRepositorySupported)
                    {
                        cmd.CommandText = cmd.CommandText.Replace("xxOrSecurityAttributexx", tablefilter + string.Format(" OR SecurityAttribute = {0}_SecurityAttribute"
                             , this.TableUserRoaming));

                        AddParameter(cmd, "xyyyx", GetGuidValue(ConnectionDefinitionManager.DefaultRepositoryID));
                        AddParameter(cmd, "xGettingRepositoryIDx", GetGuidValue(id, ConnectionDefinitionManager.DefaultRepositoryID));

                        tablefilter = "TableFilter";
                    }
                    else
                    {
                        cmd.CommandText = cmd.CommandText.Replace("xxOrSecurityAttributexx", string.Empty);
                    }
                }
            }
        }

        private void SaveUserRoaming(UserRoamingSettingType settingType, string key, string value, Guid repositoryId)
        {
            IDbDataParameter[] parameters =
                    {
                        CreateParameter("@RepositoryId", GetGuidValue(repositoryId)),
                        CreateParameter("@Setting", (int)settingType),
                        CreateParameter("@Value", value),
                        CreateParameter("@Key", key),
                        CreateParameter("@DateTime", DateTime.UtcNow),
                        CreateParameter("@Login_WindowsUserName", SecurityManager.CurrentWindowsUserName),
                        CreateParameter("@Login_RDMUserName", SecurityManager.CurrentLoggedUserName)
                    };

            using (IDbConnection db = CreateDbConnection())
            {
                OpenConnection(db);
                ExecuteNonQuery(string.Format("DELETE FROM {0}UserRoaming " +
                                              "WHERE RepositoryID = @RepositoryId " +
                                              "AND Setting = @Setting " +
                                              "AND [Key] = @Key; " +
                                              "INSERT INTO {0}UserRoaming " +
                                              "(RepositoryID, Setting, [Key], Value, [DateTime], Login_WindowsUserName, Login_RDMUserName) " +
                                              "VALUES (@RepositoryId, @Setting, @Key, @Value, @DateTime, @Login_WindowsUserName, @Login_RDMUserName)",
                    this.SQLTablePrefix), parameters);
            }
        }

        private void SaveConnectionCache(int indexOffset, List<Connection> connections)
        {
            if (EnableDebugCachingDurationData && CachingEnabled)
            {
                LogManager.LogDebug(DebugStopwatchManager.IndentMessage("ConnectionCacheVersion to Bytes", Daldevel.Utils.StringUtils.ByteArrayToHexString(this.ConnectionCacheVersion)), DebugLevel.ServerCaching);
            }

            LogManager.LogDebug(
                DebugStopwatchManager.IndentMessage("Cached Connections", connections.Count - indexOffset),
                DebugLevel.ServerCaching);

            if (EnableDebugCachingDurationData && CachingEnabled)
            {
                LogManager.LogDebug(
                    DebugStopwatchManager.IndentMessage("Index Offset", indexOffset),
                    DebugLevel.ServerCaching);
            }
        }

        private byte[] LoadConnectionCacheVersion(IDataReader reader)
        {
            if (reader != null && CachingEnabled)
            {
                if (reader.NextResult())
                {
                    if (reader.Read())
                    {
                        if (reader[0] != DBNull.Value)
                        {
                            return ConvertVersionToBytes(reader[0]);
                        }
                    }
                }
            }

            return MinVersion;
        }

        private List<DatabaseConnectionInformation> ReadDataSource(IDbCommand cmd, out List<Connection> conn, out byte[] configVersion, out int cachedCount, out RepositoryEntity repository)
        {
            var resultInfo = new List<DatabaseConnectionInformation>();
            cachedCount = 0;
            repository = null;
            conn = new List<Connection>();
            configVersion = MinVersion;

            if (cmd != null)
            {
                using (var reader = cmd.ExecuteReader())
                {
                    ReadDatabaseConnectionInformation(reader, resultInfo);

                    if (CachingEnabled)
                    {
                        ReadDatabaseConnection(reader, conn);
                        cachedCount = conn.Count;
                    }

                    configVersion = LoadConnectionCacheVersion(reader);

                    repository = ReadRepository(reader);
                }
            }

            return resultInfo;
        }

        private void ReadDatabaseConnectionInformation(IDataReader reader, List<DatabaseConnectionInformation> resultInfo)
        {
            if (reader != null && resultInfo != null)
            {
                DebugStopwatch debugAction = DebugStopwatchManager.Create(
                            "Data Source - Read Data - ReadDatabaseConnectionInformation",
                            isPerformanceData: true,
                            profilerLevel: ProfilerLevel.PerformanceDatabase);

                try
                {
                    int idID = reader.GetOrdinal("ID");
                    int valueID = reader.GetOrdinal("Value");
                    int idAttachmentCount = SupportAttachmentCount ? reader.GetOrdinal("AttachmentCount") : -1;
                    int idAttachmentPrivateCount = SupportAttachmentCount ? reader.GetOrdinal("AttachmentPrivateCount") : -1;
                    int idTodoOpenCount = SupportTodoOpenCount ? reader.GetOrdinal("TodoOpenCount") : -1;
                    int idOverrideGroupRepositorySecurity = IsAdvancedDataSource ? reader.GetOrdinal("Connection_OverrideFolderRepositorySecurity") : -1;
                    int idHandbookCount = SupportHandbookCount ? reader.GetOrdinal("HandbookCount") : -1;

                    while (reader.Read())
                    {
                        var info = new DatabaseConnectionInformation();
                        info.ConnectionID = ReadGuid(reader, idID);

                        string value;
                        try
                        {
                            value = reader.GetString(valueID);
                        }
                        catch (Exception ex)
                        {
                            LogManager.LogDebug(ex);
                            continue;
                        }

                        info.Value = SerializationManager.RemoveBOM(value);

                        if (SupportAttachmentCount)
                        {
                            info.AttachmentCount = ReadInt(reader, idAttachmentCount);
                            info.AttachmentPrivateCount = ReadInt(reader, idAttachmentPrivateCount);
                        }

                        if (SupportTodoOpenCount)
                        {
                            info.TodoOpenCount = ReadInt(reader, idTodoOpenCount);
                        }

                        if (SupportHandbookCount)
                        {
                            info.HandbookCount = ReadInt(reader, idHandbookCount);
                        }

                        if (IsAdvancedDataSource)
                        {
                            info.SecurityGroup = ReadNullGuid(reader, idOverrideGroupRepositorySecurity);
                        }

                        info.SecurityProvider = this.SecurityProvider;
                        resultInfo.Add(info);
                    }
                }
                finally
                {
                    if (debugAction != null)
                    {
                        debugAction.Dispose();
                    }
                }
            }
        }

        private void ReadDatabaseConnection(IDataReader reader, List<Connection> conn)
        {
            if (reader != null && conn != null)
            {
                if (CachingEnabled && reader.NextResult())
                {
                    int getOrdinal = reader.GetOrdinal("Connection_OverrideFolderRepositorySecurity");
                    int idID = reader.GetOrdinal("ID");
                    int idTypeID = reader.GetOrdinal("ConnectionType");
                    int idGroupID = reader.GetOrdinal("Group");
                    int idSecurityAttributeID = DataReaderUtils.TryGetOrdinal(reader, "SecurityAttribute");

                    while (reader.Read())
                    {
                        Nullable<Guid> tempSecurityProvider = ReadNullGuid(reader, getOrdinal);
                        var connection = new Connection
                        {
                            ID = ReadGuid(reader, idID),
                            IntelligentCacheAction = IntelligentCacheAction.Nothing,
                            ConnectionType = (ConnectionType)ReadInt(reader, idTypeID),
                            Group = ReadNullString(reader, idGroupID)
                        };

                        if (tempSecurityProvider.HasValue)
                        {
                            connection.SecurityGroup = tempSecurityProvider.Value.ToString();
                        }

                        if (idSecurityAttributeID >= 0)
                        {
                            var dbValue = ReadNullGuid(reader, idSecurityAttributeID);
                            if (dbValue != null && dbValue == Managers.RepositoryManager.GlobalRepositoryID)
                            {
                                connection.SharedTemplate = true;
                            }
                        }
                        conn.Add(connection);
                    }
                }
            }
        }
    }
}
