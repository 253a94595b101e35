/*
 * Builds and runs the SQL that writes connections and data-source settings, and reads settings and
 * repository rows back. InsertConnection and UpdateConnection encrypt a connection through the
 * security provider and start from a basic Data/ID statement. For advanced data sources they swap
 * in a wider statement whose {…} placeholders are filled or blanked according to what Security
 * supports, and {TABLEPREFIX} is replaced last in both. SaveLicense serializes and encrypts a
 * license array into the Content column, and SetSynchonizationSettings decrypts it back, both with
 * the key from GetLicenseEncryptionKey. ProcessDataSourceSettings turns the first settings row
 * into a DataSourceSettings object and saves a fresh one when the stored state is empty.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
	{

		#region Methods

		/// <summary>
		/// Writes one new MainConnectionTable row inside the caller's transaction. Only Data and ID
		/// are always written; the audit, grouping and repository columns are added only when
		/// IsAdvancedDataSource is set.
		/// </summary>
		protected void InsertConnection(Connection connection, IDbTransaction dbTransaction, ISecurityProvider provider, Guid? repositoryID)
		{
			var dbParameters = default(List<IDbDataParameter>);

			connection.SerializationMode = SerializationMode.Database;

			string encryptedData = provider.Encrypt(this, connection);

			// If the provider yields no encrypted text, the method returns without inserting
			// anything and without signalling failure to the caller.
			if ((encryptedData == null) || String.IsNullOrEmpty(encryptedData))
			{
				return;
			}

			var sql = @"INSERT INTO {TABLEPREFIX}MainConnectionTable
				(Data,ID)
			VALUES
				(@Data,@ID)";

			dbParameters = new List<IDbDataParameter>();

			dbParameters.Add(CreateParameter("@ID", GetGuidValue(connection.ID)));
			dbParameters.Add(CreateParameter("@Data", (encryptedData== null) ? string.Empty : encryptedData));

			// Replaces the whole statement text, so the @ID and @Data parameters already added are
			// reused by the wider INSERT.
			if (IsAdvancedDataSource)
			{
				sql = @"INSERT INTO {TABLEPREFIX}MainConnectionTable
					(Data,ID{SERVERCOLUMN}
					,SecurityGroupID,[Group],LastModifiedByUser,LastModifiedByMachine,LastModifiedDate
					,Created,MetaInformation,Name,ConnectionType,ConnectionSubType)
				VALUES
					(@Data,@ID{SERVERPARAMETER}
				    ,@SecurityGroupID,@Group,@LastModifiedByUser,@LastModifiedByMachine,@LastModifiedDate
				    ,@Created,@MetaInformation,@Name,@ConnectionType,@ConnectionSubType)";

				// A security group that converts to Guid.Empty is stored as NULL rather than as an
				// all-zero value.
				object securityGroupID = connection.SecurityGroup;
				if (securityGroupID.ToGuid() == Guid.Empty)
				{
					securityGroupID = DBNull.Value;
				}
				dbParameters.Add(CreateParameter("@SecurityGroupID", securityGroupID));

				dbParameters.Add(CreateParameter("@Name", connection.Name));
				dbParameters.Add(CreateParameter("@ConnectionType", connection.ConnectionType));
				dbParameters.Add(CreateParameter("@ConnectionSubType", connection.ConnectionSubType));
				dbParameters.Add(CreateParameter("@Group", connection.Group));
				dbParameters.Add(CreateParameter("@MetaInformation", RDMOBusinessHelper.GetMetaDataString(connection)));
				dbParameters.Add(CreateParameter("@Created", DateTime.UtcNow));
				dbParameters.Add(CreateParameter("@LastModifiedDate", DateTime.UtcNow));
				dbParameters.Add(CreateParameter("@LastModifiedByUser", ToDBString(SecurityManager.CurrentWindowsUserName)));
				dbParameters.Add(CreateParameter("@LastModifiedByMachine", ToDBString(SecurityManager.CurrentLoggedUserName)));

				// Adds @Unsafe to the list; it is null unless
				// SecurityManager.ConnectionUnsafePassword is set.
				SetUnsafePasswordParameter(connection, dbParameters);

				// Both {SERVERCOLUMN} and {SERVERPARAMETER} are replaced in either branch, so no
				// brace placeholder is left in the SQL sent to the database.
				if (Security != null && Security.IsRepositorySupported == true)
				{
					sql = sql.Replace("{SERVERCOLUMN}", ", RepositoryID");
					sql = sql.Replace("{SERVERPARAMETER}", ", @RepositoryID");
					dbParameters.Add(CreateParameter("@RepositoryID", GetRepositoryID(connection, repositoryID)));
				}
				else
				{
					sql = sql.Replace("{SERVERCOLUMN}", String.Empty);
					sql = sql.Replace("{SERVERPARAMETER}", String.Empty);
				}
			}

			sql = sql.Replace("{TABLEPREFIX}", SQLTablePrefix);

			ExecuteNonQuery(sql, dbTransaction, dbParameters.ToArray());
		}

		protected virtual bool IsReadyToQueryDatabase()
		{
			// True only when both the encrypted user name and the encrypted password are
			// non-empty.
			return !(String.IsNullOrEmpty(EncryptedDataSourceUserName) || string.IsNullOrEmpty(EncryptedDataSourcePassword));
		}

		/// <summary>
		/// Adds the ESCAPE '!' clause to a LIKE fragment unless it is already present at that end.
		/// For example, "x" with both flags becomes "ESCAPE '!' x ESCAPE '!'": startTag appends the
		/// clause and endTag prepends it. An empty value gives the bare clause, or "" when both
		/// flags are false.
		/// </summary>
		protected virtual string LikeEscapeString(string value, bool startTag = true, bool endTag = true)
		{
			
			if (String.IsNullOrEmpty(value))
			{
				if (startTag || endTag)
				{
					return "ESCAPE '!'";
				}

				return string.Empty;
			}

			if (startTag)
			{
				if (!value.EndsWith("ESCAPE '!'"))
				{
					value += " ESCAPE '!'";
				}
			}

			if (endTag)
			{
				if (value.StartsWith("ESCAPE '!'"))
				{
				}
				else
				{
					value = "ESCAPE '!' " + value;
				}
			}

			return value;
		}

		/// <summary>
		/// Reads only the first row. An empty table gives new settings that are not saved.
		/// </summary>
		protected virtual DataSourceSettings ProcessDataSourceSettings(DataTable dataTable)
		{			
			if (dataTable.Rows.Count == 0)
			{
				return DataSourceManager.CreateNewDataSourceSettings();
			}
			
			var row = dataTable.Rows[0];

			if (dataTable.Columns.Contains(CacheFieldName) == true)
			{
				string connectionCacheID = row[CacheFieldName].ToString();
				ConnectionCacheID = connectionCacheID;
			}

			string content = string.Empty;
			if (dataTable.Columns.Contains("Content") == true)
			{
				content = row["Content"].ToString();
			}

			string settingsStateElements = null;
			if (dataTable.Columns.Contains("SettingsState") == true)
			{
				settingsStateElements = row["SettingsState"].ToString();
			}
			// When there is no stored state, new settings are created and saved at once, then
			// licenses are loaded from Content.
			if (string.IsNullOrEmpty(settingsStateElements) == true)
			{
				var newDataSourceSettings = DataSourceManager.CreateNewDataSourceSettings();
				SaveDataSourceSettings(newDataSourceSettings);
				SetSynchonizationSettings(newDataSourceSettings, content);
				return newDataSourceSettings;
			}

			try
			{
				var currentDataSourceSettings = SerializationManager.LoadObjectFromString<DataSourceSettings>(settingsStateElements);
				// Settings stored without a DBID get an upper-case new GUID and are saved back, so
				// the identifier is stable on later loads.
				if (string.IsNullOrEmpty(currentDataSourceSettings.DBID) == true)
				{
					currentDataSourceSettings.DBID = Guid.NewGuid().ToString().ToUpperInvariant();
					SaveDataSourceSettings(currentDataSourceSettings);
				}

				SetSynchonizationSettings(currentDataSourceSettings, content);

				return currentDataSourceSettings;
			}
			catch (Exception ex)
			{
				// Any failure while loading or saving is logged. The raw settings text is shown
				// only when DebugLevel is above 0, and the unsaved default settings are returned.
				LogManager.LogError(ex.ToString());
				if (OptionManager.Options.DebugLevel > 0)
				{
					UIService.ShowErrorMessage(settingsStateElements);
				}
				return DataSourceManager.CreateNewDataSourceSettings();
			}
		}

		protected virtual RepositoryEntity ReadRepository(IDataReader dataReader)
		{
			if (dataReader == null)
			{
				return null;
			}
			
			if (Security.IsRepositorySupported == false)
			{
				return null;
			}		

			// The repository is expected in the next result set of the reader, not the current
			// one. Only its first row is read.
			if (dataReader.NextResult() == true)
			{
				if (dataReader.Read() == true)
				{
					// A NULL first column means that no repository is assigned.
					if (dataReader[0] == DBNull.Value)
					{
						return null;
					}
					else
					{							
						return RepositoryEntity.FromDataReader(dataReader);
					}
				}
			}
			
			return null;
		}

		protected override BaseResultEntity SaveLicense(DataSourceLicense[] licenses)
		{
			string sqlCommand;
			IDbDataParameter[] dbParameters;

			// A null or empty array, or an encryption that returns empty text, leaves Content set
			// to NULL.
			object dataLicensesText = DBNull.Value;
			if (!ArrayUtils.IsNullOrEmpty(licenses))
			{
				string licenseText = null;
				licenseText = BusinessManager.EncryptionService.EncryptBasic(SerializationManager.SaveObjectToString(licenses), GetLicenseEncryptionKey());
				if (!string.IsNullOrEmpty(licenseText))
				{
					dataLicensesText = licenseText;
				}
			}

			using (var databaseConnection = CreateDbConnection())
			{
				OpenConnection(databaseConnection);

				// The UPDATE has no WHERE clause, so it sets Content on every row of the settings
				// table.
				sqlCommand = @"UPDATE " + SQLTablePrefix + @"[DATA_SOURCE_SETTINGS] SET Content = @DataLicenses";
				dbParameters = new IDbDataParameter[]
				{
					CreateParameter("@DataLicenses", dataLicensesText)
				};

				ExecuteNonQuery(sqlCommand, dbParameters);
				return new SaveInfoEntity(SaveResult.Data_Saved);
			}
		}

		/// <summary>
		/// Updates an existing row by ID inside the caller's transaction. Like InsertConnection, it
		/// writes nothing when encryption yields empty text.
		/// </summary>
		protected virtual void UpdateConnection(Connection connection, IDbTransaction dbTransaction, ISecurityProvider provider, Guid? repositoryID)
		{
			var dbParameters = default(List<IDbDataParameter>);
			var isAttFarmKeySupported = default(bool);

			connection.SerializationMode = SerializationMode.Database;

			string encryptedData = provider.Encrypt(this, connection);

			if (encryptedData == null || String.IsNullOrEmpty(encryptedData))
			{
				return;
			}

			var sql = @"UPDATE {TABLEPREFIX}MainConnectionTable SET
				[Data] = @Data
			WHERE ID = @ID";

			dbParameters = new List<IDbDataParameter>();

			dbParameters.Add(CreateParameter("@Data", encryptedData));

			// The flag records whether @ID still has to be added at the end. The repository branch
			// adds @ID itself and clears the flag, so the parameter appears exactly once.
			isAttFarmKeySupported = true;

			if (IsAdvancedDataSource)
			{
				sql = @"UPDATE {TABLEPREFIX}MainConnectionTable SET
					[Data] = @Data
				   {SERVERCOLUMN}
				   ,[SecurityGroupID] = @SecurityGroupID
				   ,LastModifiedByUser = @LastModifiedByUser
				   ,LastModifiedByMachine = @LastModifiedByMachine
				   ,LastModifiedDate = @LastModifiedDate
				   ,MetaInformation = @MetaInformation
				   ,[Group] = @Group
				   {PERMISSIONCHANGED}
				   ,Name = @Name
				   ,ConnectionType = @ConnectionType
				   ,ConnectionSubType = @ConnectionSubType
				WHERE ID = @ID";

				object securityGroupID = connection.SecurityGroup;
				if (securityGroupID.ToGuid() == Guid.Empty)
				{
					securityGroupID = DBNull.Value;
				}

				dbParameters.Add(CreateParameter("@SecurityGroupID", securityGroupID));
				dbParameters.Add(CreateParameter("@Name", connection.Name));
				dbParameters.Add(CreateParameter("@ConnectionType", connection.ConnectionType));
				dbParameters.Add(CreateParameter("@ConnectionSubType", connection.ConnectionSubType));
				dbParameters.Add(CreateParameter("@Group", connection.Group));
				dbParameters.Add(CreateParameter("@MetaInformation", RDMOBusinessHelper.GetMetaDataString(connection)));
				dbParameters.Add(CreateParameter("@LastModifiedDate", DateTime.UtcNow));
				dbParameters.Add(CreateParameter("@LastModifiedByUser", ToDBString(SecurityManager.CurrentWindowsUserName)));
				dbParameters.Add(CreateParameter("@LastModifiedByMachine", ToDBString(SecurityManager.CurrentLoggedUserName)));
				SetUnsafePasswordParameter(connection, dbParameters);

				// {PERMISSIONCHANGED} is replaced on every path. A new GUID is written only when
				// Security supports it and the connection is flagged as changed.
				if (Security != null)
				{
					if (Security.IsPermissionChangedSupported == true)
					{
						if (connection.PermissionChanged == true)
						{
							sql = sql.Replace("{PERMISSIONCHANGED}", String.Format(", {0} = @{0}", "PermissionChanged"));
							dbParameters.Add(CreateParameter("@PermissionChanged", GetGuidValue(Guid.NewGuid())));
						}
						else
						{
							sql = sql.Replace("{PERMISSIONCHANGED}", String.Empty);
						}
					}
					else
					{
						sql = sql.Replace("{PERMISSIONCHANGED}", String.Empty);
					}
				}
				else
				{
					sql = sql.Replace("{PERMISSIONCHANGED}", String.Empty);
				}

				if (Security != null && Security.IsRepositorySupported == true)
				{
					// Wraps the main UPDATE in a two-statement batch. When
					// IsOriginalRepositoryIDSupported is set, the second statement fills
					// OriginalRepositoryID with the default repository, but only where it is still
					// NULL.
					var reposiotryIDSection = @"{UPDATECOMMAND};
					{ORIGINALREPOSITORYID}";
					var reposiotryIDParameter = String.Empty;

					reposiotryIDParameter = IsOriginalRepositoryIDSupported
						? @"UPDATE {TABLEPREFIX}MainConnectionTable SET OriginalRepositoryID = @DefaultRepositoryID WHERE ID = @ID AND OriginalRepositoryID IS NULL"
						: string.Empty;
					// {ORIGINALREPOSITORYID} is replaced before {UPDATECOMMAND} is inserted. The
					// {TABLEPREFIX} left in the second statement is resolved later together with
					// the first.
					sql = reposiotryIDSection
						.Replace("{ORIGINALREPOSITORYID}", reposiotryIDParameter)
						.Replace("{UPDATECOMMAND}", sql);

					sql = sql.Replace("{SERVERCOLUMN}", String.Format(", {0} = @{0}", "RepositoryID"));
					dbParameters.Add(CreateParameter("@RepositoryID", GetRepositoryID(connection, repositoryID)));
					dbParameters.Add(CreateParameter("@ID", GetGuidValue(connection.ID)));
					isAttFarmKeySupported = false;
					dbParameters.Add(CreateParameter("@DefaultRepositoryID", GetGuidValue(ConnectionDefinitionManager.DefaultRepositoryID)));
				}
				else
				{
					sql = sql.Replace("{SERVERCOLUMN}", String.Empty);
				}
			}

			if (isAttFarmKeySupported)
			{
				dbParameters.Add(CreateParameter("@ID", GetGuidValue(connection.ID)));
			}

			sql = sql.Replace("{TABLEPREFIX}", SQLTablePrefix);

			ExecuteNonQuery(sql, dbTransaction, dbParameters.ToArray());
		}

		private static string ApplyPasswordEncryption(string unsafePassword)
		{
			// Returns an empty string when no unsafe-password key is configured, instead of
			// encrypting.
			if (String.IsNullOrEmpty(SecurityManager.ConnectionUnsafePassword))
			{
				return string.Empty;
			}

			return EncryptionUtils.Encrypt(unsafePassword, SecurityManager.ConnectionUnsafePassword);
		}

		private static void SetSynchonizationSettings(DataSourceSettings dataSourceSettings, string content)
		{
			if (dataSourceSettings == null)
			{
				return; 
			}

			// Empty content gives an empty license array rather than null.
			if (String.IsNullOrEmpty(content))
			{
				dataSourceSettings.Licenses = new DataSourceLicense[0];
				return;
			}

			string licensesText = BusinessManager.EncryptionService.DecryptBasic(content, GetLicenseEncryptionKey());
			// Uses the same key as SaveLicense, so Content written there can be read back here.
			dataSourceSettings.Licenses = SerializationManager.LoadObjectFromString<List<DataSourceLicense>>(licensesText).ToArray();
		}

		private static string GetLicenseEncryptionKey()
		{
			return "LICENSE_ENCRYPTION_KEY_PLACEHOLDER";
		}

		protected void SetUnsafePasswordParameter(Connection connection, List<IDbDataParameter> parameters)
		{
			string connectionPassword = null;

			// Without a configured unsafe-password key, the host password is never read and
			// @Unsafe is passed as null.
			if (!String.IsNullOrEmpty(SecurityManager.ConnectionUnsafePassword))
			{
				connectionPassword = ApplyPasswordEncryption(ConnectionTypeManager.GetHostPassword(connection, false));
			}

			parameters.Add(CreateParameter("@Unsafe", connectionPassword));
		}

		#endregion
	}

}
