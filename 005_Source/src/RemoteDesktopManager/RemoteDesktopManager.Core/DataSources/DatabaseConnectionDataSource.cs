/*
 * Runs SQL against the repository database and turns the results into tables, string arrays,
 * entities or byte arrays. Each query follows the same path: build a command with CreateDbCommand,
 * bind parameters with AddParameters or inline, call PrepareDbCommand, then execute it through a
 * data adapter, a data reader or ExecuteScalar. Table and view names are built by putting
 * SQLTablePrefix in front of them. Methods that take no transaction open and dispose their own
 * connection. The diagnostic and version queries switch on Security.IsRepositorySupported to
 * decide whether repository parameters are bound.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using System.Data.Common;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
	{
        /// <summary>
        /// Runs a query inside an existing transaction. When no transaction is given it falls back
        /// to the two-argument overload, which manages its own connection; otherwise it uses the
        /// transaction's connection as is, without opening or disposing it.
        /// </summary>
        public DataTable GetData(string sql, IDbDataParameter[] parameters, IDbTransaction dbTransaction)
		{
            if (dbTransaction == null)
            {
                return this.GetData(sql, parameters);
            }

			using (var watch1 = DebugStopwatchManager.Create(this.FormatLogSQL(sql)))
            using (IDbCommand sqlCommand = this.CreateDbCommand(sql, dbTransaction.Connection))
            {
                // The command has to be enlisted in the transaction. Providers such as SqlClient
                // refuse to run a command on a connection that has a pending local transaction
                // unless Transaction is set.
                sqlCommand.Transaction = dbTransaction;

                this.AddParameters(sqlCommand, parameters);

                this.PrepareDbCommand(sqlCommand);

                var dataAdapter = this.CreateDbDataAdapter(sqlCommand);

                DataSet dataset = new DataSet();
                // Fill adds one table per result set, but only the first one is returned, so any
                // later result sets are read and dropped.
                dataAdapter.Fill(dataset);

                return dataset.Tables[0];
            }
		}

        /// <summary>
        /// Loads every history row with no filter and no ORDER BY, so the order is whatever the
        /// database returns. The direct casts need ID, ModifiedDate and EventProcessed to be
        /// non-null int, DateTime and bool, or the cast throws. The text columns go through
        /// ToString, so a DBNull there becomes an empty string.
        /// </summary>
        public override DataSourceSettingHistoryEntity[] GetDataSourceSettingHistories() 
        {
            string sql = $@"SELECT [ID], [ModifiedDate], [ModifiedUserName], [ModifiedLoggedUserName], [Data], [EventProcessed] FROM {this.SQLTablePrefix}DataSettingHistory";

            var returnValue = this.GetData(sql, null);
            returnValue.TableName = "DataSettingHistory";

            var lstDataSourceHistories = new List<DataSourceSettingHistoryEntity>();
            foreach (DataRow row in returnValue.Rows)
            {
                lstDataSourceHistories.Add(new DataSourceSettingHistoryEntity() { ID = (int)row["ID"], 
                    ModifiedDate = (DateTime)row["ModifiedDate"],
                    ModifiedUserName = row["ModifiedUserName"].ToString(),
                    ModifiedLoggedUserName = row["ModifiedLoggedUserName"].ToString(),
                    Data = row["Data"].ToString(),
                    EventProcessed = (bool)row["EventProcessed"]});
            }

            return lstDataSourceHistories.ToArray();
        }

        public override string GetDataSourceSettingHistoryData(int historyId)
        {
            string sql = $@"SELECT [Data] FROM {this.SQLTablePrefix}DataSettingHistory WHERE [ID] = @ID";

            IDbDataParameter[] sqlParameters = new IDbDataParameter[1];
            sqlParameters[0] = this.CreateParameter("@ID", historyId);

            var returnValue = this.GetData(sql, sqlParameters);

            // Anything other than exactly one row gives an empty string, so a missing ID and an
            // empty Data value look the same to callers. A DBNull Data also becomes empty through
            // ToString.
            if (returnValue.Rows.Count != 1)
            {
                return string.Empty;
            }

            return returnValue.Rows[0][0].ToString();
        }

        public override DataSourceSettings GetDataSourceSettings()
		{
            // The cast picks the IDbTransaction overload of the same name and passes no
            // transaction.
            return this.GetDataSourceSettings((IDbTransaction)null);
		}

		/// <summary>
		/// Returns the first column of each row as strings, on a connection opened and disposed
		/// here. NULL and empty values are skipped, so the array can be shorter than the row count:
		/// rows "a", NULL, "", "b" give ["a", "b"]. GetString needs that column to be a string
		/// type.
		/// </summary>
		public string[] GetDataStrings(string sql, IDbDataParameter[] parameters)
		{
			using (var watch1 = DebugStopwatchManager.Create(this.FormatLogSQL(sql)))
            using (IDbConnection dbConnection = this.CreateDbConnection())
            {
                this.OpenConnection(dbConnection);

                using (IDbCommand sqlCommand = this.CreateDbCommand(sql, dbConnection))
                {
                    this.AddParameters(sqlCommand, parameters);

                    this.PrepareDbCommand(sqlCommand);

                    List<string> results = new List<string>();

                    using (IDataReader dataReader = sqlCommand.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            if (!dataReader.IsDBNull(0))
                            {
                                string result = dataReader.GetString(0);
                                if (!string.IsNullOrEmpty(result))
                                {
                                    results.Add(result);
                                }
                            }
                        }
                    }

                    return results.ToArray();
                }
            }
        }

        /// <summary>
        /// Has two paths. Without a Security object, or without repository support, it returns the
        /// whole prefixed vConnection view. Otherwise it binds four parameters and runs a union
        /// query that tags every row with a numeric ConnectionSharingType.
        /// </summary>
        public override DataTable GetDiagnosticDataRAW()
        {
            if (this.Security is null || this.Security.IsRepositorySupported == false)
            {
                return this.GetData(string.Format("SELECT * FROM {0}vConnection", this.SQLTablePrefix), null);
            }
            else
            {
                var repositoryID = this.RepositoryID;
                // When the repository ID is null, empty or whitespace, the default repository ID
                // is used instead, so @OperationId and @RepositoryId always get a value.
                if(string.IsNullOrWhiteSpace(RepositoryID))
                {
                    repositoryID = ConnectionDefinitionManager.DefaultRepositoryID.ToString();
                }

                IDbDataParameter operationIDParam = this.CreateParameter("@OperationId", repositoryID);
                // @SubjectId is always the default repository ID, whatever the current repository
                // is.
                IDbDataParameter subjectIdParam = this.CreateParameter("@SubjectId", ConnectionDefinitionManager.DefaultRepositoryID.ToString());
                IDbDataParameter repositoryIdParam = this.CreateParameter("@RepositoryId", repositoryID);
                IDbDataParameter vaultConnectionExcludedParam = this.CreateParameter("@VaultConnectionExcluded", false);
                IDbDataParameter[] sqlParameters = new IDbDataParameter[] { operationIDParam, subjectIdParam, repositoryIdParam, vaultConnectionExcludedParam };
                
                // The branches are joined with UNION, not UNION ALL, so a row that matches several
                // branches with the same sharing type and extra columns appears only once. Rows
                // that differ only in ConnectionSharingType stay separate. In this text {0} is the
                // table prefix and {2} follows an "@", so the column-name constant becomes part of
                // a parameter name.
                string diagnosticSql = @"
SELECT * FROM (
SELECT 
	[ID]
   ,[Name]
   ,[ConnectionType]
   ,[Host]
   ,[CredentialConnection]
   ,[FolderName]
   ,[SessionID]
   ,[VaultConnection]
   ,[ConnectionSharingID]
   ,[GroupID]
   ,[SubGroupID]
   ,[RepositoryID]
   ,[VaultConnectionExcluded]
   ,[IntegratedLoginConnectionType]
   ,[ParentFolderID]
   ,[DataSourceTag]
   ,[HasWarning]
   ,[SubFolderIDs]
   ,[GlobalSearch]
   ,[AccessCount]
   ,[ConnectionMacroIDs]
   ,[ConnectionMacroWithinConnection]
   ,[ConnectionMacroExcluded]
   ,[ConnectionMacrosID]
   ,[Version]
   ,[IsAvailableOffline]
   ,[IsFavorite]
   ,[IsRecent]
   ,[Ticks]
   ,[UserName]
   ,[GroupPassword]
   ,[SecurityGroup]
   ,[Favorite]
   ,[Recent]
   ,[Urls]
   ,[HelpstringNotes]
   ,[IconName]
   ,[Icon]
   ,[ConnectionSharingType] FROM (
   SELECT  [vConnection].*,
		 7 AS [ConnectionSharingType]
        ,[vConnection.Attachment].[Urls]
        ,[vConnection.Attachment].[HelpstringNotes]
        ,[vConnection.Attachment].[IconName]
        ,[vConnection.Attachment].[Icon]
		,'0' AS UserName
		,'0' AS GroupPassword
		,'' AS SecurityGroup
		,0 AS Favorite
		,0 AS Recent
	FROM   [{0}vConnection]
	LEFT JOIN [{0}vConnection.Attachment] ON [vConnection.Attachment].ID = [vConnection].[GlobalSearch]
	WHERE  [{0}vConnection].[VaultConnectionExcluded] = @{2} AND [{0}vConnection].[RepositoryID] =  @OperationId
UNION
    SELECT *, 6 AS [ConnectionSharingType], '' AS Urls, '' AS HelpstringNotes, '' AS IconName, '' AS Icon, '0' AS UserName, '0' AS GroupPassword, '' AS SecurityGroup, 0 AS Favorite, 0 AS Recent FROM {0}vConnection WHERE RepositoryID <> @OperationId
UNION
     SELECT  [vConnection].*,
        5 AS [ConnectionSharingType],
        [vConnection.Attachment].[Urls],
        [vConnection.Attachment].[HelpstringNotes],
        [vConnection.Attachment].[IconName],
        [vConnection.Attachment].[Icon],
		[UserName] = ISNULL([vUser_Security_CredentialEntry].[SecuredUserName],'0'),
		[GroupPassword] = ISNULL([vUser_Security_CredentialEntry].[GroupPasswordID], '0'),
		[SecurityGroup] = ISNULL([vUser_Security_CredentialEntry].[UserGroupID], ''),
		[Favorite] = CAST(CASE WHEN EXISTS (SELECT 1 FROM [{0}vFavoriteRecent] WHERE [Type] = 1 AND [vFavoriteRecent].ConnectionID = [vConnection].ID AND [vFavoriteRecent].UserInfoID = @SubjectId) THEN 1 ELSE 0 END AS bit),
		[Recent] = CAST(CASE WHEN EXISTS (SELECT 1 FROM [{0}vFavoriteRecent] WHERE [Type] = 2 AND [vFavoriteRecent].ConnectionID = [vConnection].ID AND [vFavoriteRecent].UserInfoID = @SubjectId) THEN 1 ELSE 0 END AS bit)
    FROM [{0}vConnection]
    JOIN [{0}vUser_Security_CredentialEntry] ON [vUser_Security_CredentialEntry].[ConnectionID] = [vConnection].ID
    LEFT JOIN [{0}vConnection.Attachment] ON [vConnection.Attachment].ID = [vConnection].[GlobalSearch]
)
UNION

SELECT [vConnection].* 
        ,1 AS [ConnectionSharingType]
        ,[vConnection.Attachment].[Urls]
        ,[vConnection.Attachment].[HelpstringNotes]
        ,[vConnection.Attachment].[IconName]
        ,[vConnection.Attachment].[Icon]
		,'0' AS UserName
		,'0' AS GroupPassword
		,'' AS SecurityGroup
		,0 AS Favorite
		,0 AS Recent
		FROM [{0}vConnection]
		LEFT JOIN [{0}vConnection.Attachment] ON [vConnection.Attachment].ID = [vConnection].[GlobalSearch]
		WHERE VaultConnectionExcluded = @{2} AND [RepositoryID] = @RepositoryId
UNION
SELECT [vConnection].*
        ,2 AS [ConnectionSharingType]
        ,[vConnection.Attachment].[Urls]
        ,[vConnection.Attachment].[HelpstringNotes]
        ,[vConnection.Attachment].[IconName]
        ,[vConnection.Attachment].[Icon]
		,'0' AS UserName
		,'0' AS GroupPassword
		,'' AS SecurityGroup
		,0 AS Favorite
		,0 AS Recent
		FROM [{0}vConnection]
		LEFT JOIN [{0}vConnection.Attachment] ON [vConnection.Attachment].ID = [vConnection].[GlobalSearch]
		WHERE [{0}vConnection].[ID] IN (SELECT CHILD_CONNECTION_ID FROM [{0}vConnection] v INNER JOIN CONNECTIONGROUP cg ON v.CONNECTIONGROUP_ID = cg.ID INNER JOIN [{0}vConnection] CHILDS ON CHILDS.ID = cg.CHILD_CONNECTION_ID)

UNION
SELECT [vConnection].* 
        ,3 AS [ConnectionSharingType]
        ,[vConnection.Attachment].[Urls]
        ,[vConnection.Attachment].[HelpstringNotes]
        ,[vConnection.Attachment].[IconName]
        ,[vConnection.Attachment].[Icon]
		,'0' AS UserName
		,'0' AS GroupPassword
		,'' AS SecurityGroup
		,0 AS Favorite
		,0 AS Recent
		FROM [{0}vConnection]
		LEFT JOIN [{0}vConnection.Attachment] ON [vConnection.Attachment].ID = [vConnection].[GlobalSearch]
		WHERE VaultConnectionExcluded = @{2} AND [RepositoryID] = @RepositoryId
AND 
[{0}vConnection].ID NOT IN (
					SELECT CHILD_CONNECTION_ID FROM CONNECTIONGROUP 
					INNER JOIN (SELECT v1.ID as id1 FROM [{0}vConnection] v1 WHERE v1.[VaultConnectionExcluded] = @VaultConnectionExcluded AND v1.[RepositoryID] = @RepositoryId) v
						ON v.id1 = CONNECTIONGROUP_ID
					EXCEPT SELECT ID FROM [vConnection] WHERE VaultConnectionExcluded = @VaultConnectionExcluded AND RepositoryID = @RepositoryId
)";
                // The text goes through string.Format, so any literal brace added to this SQL must
                // be doubled or Format throws a FormatException.
                return this.GetData(string.Format(diagnosticSql, this.SQLTablePrefix, this.RepositoryFilterCondition, Daldevel.RemoteDesktopManager.DatabaseConstants.VaultConnectionExcludedColName, "@SubjectId"), sqlParameters);
            }
        }

        /// <summary>
        /// The base implementation has no schema and returns null; subclasses can override it.
        /// </summary>
        public virtual string GetSchemaXml()
        {
            return null;
        }

        /// <summary>
        /// Reads the security-group rows for each connection with a data reader, then decrypts and
        /// deserializes them into Connection objects.
        /// </summary>
        public override Connection[] GetSecureConnectionGroups() 
        {
            string sql = string.Format(@"select [ConnectionID], [SecurityGroup], [Value] from dbo.[{0}vConnection.SecurityGroup]", this.SQLTablePrefix);

            var connectionInformations = new List<DatabaseConnectionInformation>();
            using (IDbConnection dbConnection = this.CreateDbConnection())
            {
                // A null connection gives an empty array instead of an exception.
                if (dbConnection == null)
                {
                    return new Connection[0];
                }

                this.OpenConnection(dbConnection);

                using (IDbCommand sqlCommand = this.CreateDbCommand(sql, dbConnection))
                {
                    this.PrepareDbCommand(sqlCommand);

                    using (IDataReader dataReader = sqlCommand.ExecuteReader())
                    {
                        // Column ordinals are looked up once before the loop instead of once per
                        // row.
                        int connectionIdIndex = dataReader.GetOrdinal("ConnectionID");

                        int dataIndex = dataReader.GetOrdinal("Value");
                        int securityGroupIndex = dataReader.GetOrdinal("SecurityGroup");

                        while (dataReader.Read()) 
                        {
                            // A row that fails to read, for example a NULL Value that makes
                            // GetString throw, is logged at debug level and skipped. The remaining
                            // rows are still read.
                            try
                            {
                                string data = dataReader.GetString(dataIndex);

                                connectionInformations.Add(new DatabaseConnectionInformation()
                                {
                                    ConnectionID = this.ReadGuid(dataReader, connectionIdIndex),
                                    Value = data,
                                    SecurityGroup = this.ReadNullGuid(dataReader, securityGroupIndex)
                                });
                            }
                            catch (Exception ex)
                            {
                                LogManager.LogDebug(ex);
                            }
                        }
                    }
                }
            }

            return DatabaseConnectionInformation.DecryptAndDeserializeData(this, connectionInformations);
        }

        /// <summary>
        /// Returns two byte arrays built from the first row: the maximum SeqID and the maximum
        /// TimeStamp. The query also selects two minimums, which make up the four columns checked
        /// below but are not returned.
        /// </summary>
        public override byte[][] GetServerVersions()
        {
            string sql = "SELECT max(cast([SeqID].[Value] as int)), max(cast([TimeStamp].[Value] as int)), min(cast([SeqID].[Value] as int)), min(cast([TimeStamp].[Value] as int)) FROM ({0}tFileVersion) WITH(nolock) INNER JOIN ( SELECT DISTINCT [Value] AS [Element], [ROW_NUMBER] AS [ItemIndex] FROM dbo.[fdShowRows]({1}, '-') AS FDSHOWROWS0) AS [SeqID] ON [SeqID].ItemIndex = 0 INNER JOIN ( SELECT DISTINCT [Value] AS [Element], [ROW_NUMBER] AS [ItemIndex] FROM dbo.[fdShowRows]({1}, '-') AS FDSHOWROWS1) AS [TimeStamp] ON [TimeStamp].ItemIndex = 2";

            IDbDataParameter[] sqlParameters = new IDbDataParameter[0];

            // Without repository support, {1} is replaced by an empty string and no parameters are
            // bound. With it, {1} gets a WHERE clause built from RepositoryFilterCondition, and
            // @OperationId and @SubjectId are bound.
            if (this.Security.IsRepositorySupported == false)
            {
                sql = string.Format(sql, this.SQLTablePrefix, string.Empty);
            }
            else
            {
                string whereClause = string.Format(" WHERE {0}", this.RepositoryFilterCondition);

                IDbDataParameter operationIDParam = this.CreateParameter("@OperationId", this.GetGuidValue(this.RepositoryID, ConnectionDefinitionManager.DefaultRepositoryID));
                IDbDataParameter subjectIdParam = this.CreateParameter("@SubjectId", this.GetGuidValue(ConnectionDefinitionManager.DefaultRepositoryID));

                sqlParameters = new IDbDataParameter[]
                {
                    subjectIdParam, operationIDParam
                };

                sql = string.Format(sql, this.SQLTablePrefix, whereClause);
            }

            var dt = GetData(sql, sqlParameters);

            // Any result shape other than four columns, or an empty result, gives null instead of
            // a partial array.
            if (dt.Columns.Count != 4)
            {
                return null;
            }

            if (dt.Rows.Count <= 0)
            {
                return null;
            }

            DataRow row = dt.Rows[0];

            return new List<byte[]>()
            {
                this.ConvertVersionToBytes(row[0]),
                this.ConvertVersionToBytes(row[1])
            }.ToArray();
        }

        /// <summary>
        /// Reads one roaming-setting text value for the current user, keyed by cacheId and the
        /// setting type.
        /// </summary>
        public override string GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
        {
            // In offline mode the method returns null before touching the database.
            if (OfflineManager.IsOffline)
            {
                return null;
            }

            using (IDbConnection dbConnection = this.CreateDbConnection())
            {
                this.OpenConnection(dbConnection);
                string sql = "SELECT [TextValue] FROM {0}vUser_Roaming WHERE [UserInfoID] = @UserInfoID AND [RoamingKey] = @RoamingKey AND [settingType] = @settingType";

                var sqlParameters = new List<IDbDataParameter>();

                // A null or empty cacheId is replaced by a newly generated Guid string, which is
                // then used as @RoamingKey.
                if (string.IsNullOrEmpty(cacheId))
                {
                    var id = System.Guid.NewGuid();
                    cacheId = id.ToString();
                }
                sqlParameters.Add(this.CreateParameter("@UserInfoID", this.GetGuidValue(SecurityManager.UserInfoID)));
                sqlParameters.Add(this.CreateParameter("@RoamingKey", cacheId));
                // The enum is bound as its int value to match the numeric settingType column.
                sqlParameters.Add(this.CreateParameter("@settingType",(int)settingType));

                return this.ExecuteScalar<string>(string.Format(sql, this.SQLTablePrefix), sqlParameters.ToArray());
            }
        }

        /// <summary>
        /// Uses ErrorManager.IsException to decide whether the exception counts as a user-cancelled
        /// connection. True means the caller can treat the error as a cancellation.
        /// </summary>
        public bool HandleCancelError(Exception ex)
        {
            bool handle = ErrorManager.IsException<Daldevel.RemoteDesktopManager.Business.UserCancelConnectionException>(ex);
            return handle;
        }

        /// <summary>
        /// With caching enabled, the session has changed when the current maximum session version
        /// differs from the one VersionEqual compares it against. Without caching, the base class
        /// decides.
        /// </summary>
        public override bool HasSessionChanged()
        {
            if(this.CachingEnabled)
            {
                var versionMax = this.GetMaxSessionVersion();
                // The conditional is the negation of VersionEqual: equal versions give false
                // (unchanged), and different versions give true.
                return (this.VersionEqual(versionMax)) == true ? false : true;
            }

            return base.HasSessionChanged();
        }
    }
}
