/*
 * Provides shared database plumbing for connection data sources. It saves data source settings and
 * per-user roaming settings, reads typed values from data readers with null handling, and builds
 * command parameters. It also formats SQL for profiler logs, splits connection strings while
 * respecting quotes, and loads, checks or deletes connection rows. Both settings saves open a
 * connection, begin a transaction, hand off to the transaction overload and commit; if saving or
 * committing throws, they roll back and show the exception text. Many members are virtual
 * defaults, such as the "@" parameter prefix, DATEADD syntax and a validation that always passes,
 * which provider subclasses can replace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.AddOn.Controls;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public abstract partial class DatabaseConnectionDataSource : BaseConnectionDataSource, IDatabaseUpdater
	{
		/// <summary>
		/// Uses the given connection string instead of the default connection. If
		/// CreateDbConnection returns null, nothing is saved and no message is shown.
		/// </summary>
		public void SaveDataSourceSettings(DataSourceSettings dataSourceSettings, string connectionString)
		{
			using (IDbConnection dbConnection = this.CreateDbConnection(connectionString))
			{
				if (dbConnection != null)
				{
					this.OpenConnection(dbConnection);
					using (IDbTransaction dbTransaction = dbConnection.BeginTransaction())
					{
						try
						{
							this.SaveDataSourceSettings(dataSourceSettings, dbTransaction);
							dbTransaction.Commit();
						}
						catch (Exception ex)
						{
							this.Rollback(dbTransaction);
							UIService.ShowMessage(ex.ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the default connection (a null int? argument) and otherwise follows the same open,
		/// transaction, commit or rollback path as the overload above.
		/// </summary>
		public override void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
		{
			using (IDbConnection dbConnection = this.CreateDbConnection(default(int?)))
			{
				if (dbConnection != null)
				{
					this.OpenConnection(dbConnection);
					using (IDbTransaction dbTransaction = dbConnection.BeginTransaction())
					{
						try
						{
							this.SaveDataSourceSettings(dataSourceSettings, dbTransaction);
							dbTransaction.Commit();
						}
						catch (Exception ex)
						{
							this.Rollback(dbTransaction);
							UIService.ShowMessage(ex.ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// Does nothing while offline or when there is no logged user ID, because a null ID
		/// collapses to Guid.Empty. Null or empty data goes to UpdateUserRoamingSetting with only
		/// the user and type, and cacheId is not used.
		/// </summary>
		public override void SaveUserRoamingSettings(UserRoamingSettingType settingType, string cacheId, string data)
		{
			if (!OfflineManager.IsOffline)
			{
				Guid? userInfoID = SecurityManager.UserInfoID;
				Guid guid = (userInfoID != null) ? userInfoID.GetValueOrDefault() : Guid.Empty;
				if (guid != Guid.Empty)
				{
					if (string.IsNullOrEmpty(data))
					{
						this.UpdateUserRoamingSetting(guid, settingType);
					}
					else
					{
						if (string.IsNullOrEmpty(cacheId))
						{
							// A missing cacheId is replaced by a fresh GUID string, so an inserted
							// or updated row never carries an empty cache identifier.
							cacheId = Guid.NewGuid().ToString();
						}
						// Acts as an upsert: the existence check takes only the setting type, then
						// the row is either updated or inserted for this user.
						if (this.UserRoamingSettingExists(settingType))
						{
							DatabaseConnectionDataSource.UpdateCurrentUserRoamingSetting(settingType, cacheId, data, guid);
						}
						else
						{
							this.InsertUserRoamingSetting(settingType, cacheId, data, guid);
						}
					}
				}
			}
		}

		/// <summary>
		/// The wait cursor covers only the schema dump. The thank-you message appears only when
		/// SendSchemaMessage returns true, and any exception is logged silently and then shown with
		/// its message.
		/// </summary>
		public void SendSchemaToSupport(string body = null)
		{
			try
			{
				string schemaXml;
				using (new WaitCursor())
				{
					schemaXml = this.GetSchemaXml();
				}
				if (RDMOManager.SendSchemaMessage(schemaXml, body))
				{
					UIService.ShowMessage(MsgResources.YourDatabaseSchemaWasSentToUsForAnalysisThankYou);
				}
			}
			catch (Exception ex)
			{
				LogManager.LogSilentError(ex);
				UIService.ShowErrorMessage(string.Format(MsgResources.SchemaDumpFailedWithErrorXXY, Environment.NewLine, ex.Message), false);
			}
		}

		/// <summary>
		/// Follows the .NET ShouldSerialize convention, so an empty user name is left out of
		/// serialized output.
		/// </summary>
		public virtual bool ShouldSerializeDBLoginUserName()
		{
			return !string.IsNullOrEmpty(this.DBLoginUserName);
		}

		public virtual bool ShouldSerializeSafeDBLoginPassword()
		{
			return !string.IsNullOrEmpty(this.SafeDBLoginPassword);
		}

		public override bool ShouldSerializeTwoFactorInfo()
		{
			return true;
		}

		/// <summary>
		/// Walks the string one character at a time and splits on semicolons that are outside
		/// single or double quotes, keeping the quote characters in each part. For example,
		/// "Server=a;Pwd='x;y'" gives ["Server=a", "Pwd='x;y'"]. "a;;b" gives ["a", "", "b"]. A
		/// null argument throws when Length is read.
		/// </summary>
		public string[] SplitConnectionString(string connectionString)
		{
			bool inQuotes = false;
			char c = '\0';
			List<char> part = new List<char>();
			List<string> parts = new List<string>();
			int num = 0;
			while (num < connectionString.Length)
			{
				// A quote opens a quoted run only outside quotes, and c records which character
				// will close it.
				if (!inQuotes && (connectionString[num] == '\'' || connectionString[num] == '"'))
				{
					c = connectionString[num];
					inQuotes = true;
					part.Add(connectionString[num]);
				}
				else if (inQuotes && connectionString[num] == c)
				{
					c = '\0';
					inQuotes = false;
					part.Add(connectionString[num]);
				}
				else if (!inQuotes && connectionString[num] == ';')
				{
					parts.Add(new string(part.ToArray()));
					part.Clear();
				}
				else
				{
					part.Add(connectionString[num]);
				}
				num++;
			}
			// A trailing semicolon leaves part empty, so no empty final entry is added.
			if (part.Count > 0)
			{
				parts.Add(new string(part.ToArray()));
			}
			return parts.ToArray();
		}

		/// <summary>
		/// Inserts the arguments without quoting. For example, ("day", -7, "GETUTCDATE()") gives
		/// "DATEADD (day, -7, GETUTCDATE())".
		/// </summary>
		public virtual string SQLGetDateAdd(string datepart, int number, string dateString)
		{
			return string.Format("DATEADD ({0}, {1}, {2})", datepart, number, dateString);
		}

		public virtual bool ValidateDatabase(Action<string> logInfo)
		{
			return true;
		}

		internal virtual void UpdateConnections(IEnumerable<Connection> connections, IDbTransaction transaction)
		{
		}

		/// <summary>
		/// Needs a transaction whose Connection is set, because the command is built from it. Rows
		/// are first read into DatabaseConnectionInformation objects, then converted to Connection
		/// objects, and only then disposed.
		/// </summary>
		internal Connection[] GetConnections(Guid id, IDbTransaction transaction)
		{
			using (DebugStopwatch loadStopwatch = DebugStopwatchManager.Create("DatabaseConnectionDataSource.GetConnections", true, ProfilerLevel.NORMAL))
			{
				List<Connection> connections = new List<Connection>();
				List<DatabaseConnectionInformation> connectionInformations = new List<DatabaseConnectionInformation>();
				using (IDbCommand dbCommand = this.GetXmlConnectionCommand(transaction.Connection, id))
				{
					dbCommand.Transaction = transaction;
					using (DebugStopwatch debugStopwatch = DebugStopwatchManager.Create(this.FormatLogSQL(dbCommand.CommandText), true, ProfilerLevel.SLOW))
					{
						using (IDataReader dataReader = dbCommand.ExecuteReader())
						{
							this.ReadDatabaseConnectionInformation(dataReader, connectionInformations);
						}
					}
					// Conversion must finish before the loop below disposes the information
					// objects it reads from.
					this.ConvertConnectionInformations(connectionInformations, connections);
				}
				foreach (DatabaseConnectionInformation databaseConnectionInformation in connectionInformations)
				{
					databaseConnectionInformation.Dispose();
				}
				return connections.ToArray();
			}
		}

		/// <summary>
		/// When stored settings are not supported, the database is not touched and defaults naming
		/// the default security provider are returned.
		/// </summary>
		internal virtual DataSourceSettings GetDataSourceSettings(IDbTransaction dbTransaction)
		{
			DataSourceSettings result;
			if (!this.SupportStoredDataSourceSettings)
			{
				result = new DataSourceSettings
				{
					SecurityProviderName = DefaultSecurityProvider.ProviderName
				};
			}
			else
			{
				DataTable data = this.GetData("SELECT * FROM " + this.SQLTablePrefix + "DATA_SOURCE_SETTINGS", null, dbTransaction);
				result = this.ProcessDataSourceSettings(data);
			}
			return result;
		}

		/// <summary>
		/// The default returns the name unchanged and ignores alias and length.
		/// </summary>
		internal virtual string FormatFieldName(string fieldName, string alias = null, int? length = null)
		{
			return fieldName;
		}

		/// <summary>
		/// The default returns "@" whatever the index.
		/// </summary>
		internal virtual string GetParameterPrefix(int index = 1)
		{
			return "@";
		}

		internal virtual string GetParameterReferencePrefix(int index = 1)
		{
			return "@";
		}

		/// <summary>
		/// Does nothing for a null or empty array. Parameters are added through IList, which
		/// IDataParameterCollection implements.
		/// </summary>
		protected void AddParameters(IDbCommand dbCommand, IDbDataParameter[] dbParameters)
		{
			if (!ArrayUtils.IsNullOrEmpty(dbParameters))
			{
				IDbDataParameter[] array = dbParameters;
				for (int i = 0; i < array.Length; i++)
				{
					IDbDataParameter value = array[i];
					((IList)dbCommand.Parameters).Add(value);
				}
			}
		}

		protected string FormatLogSQL(IDbCommand command)
		{
			string result;
			if (BusinessManager.OptionService.IsProfilerLevel(ProfilerLevel.SLOW))
			{
				string text = "SQL: " + command.CommandText;
				IEnumerable<IDataParameter> source = command.Parameters.Cast<IDataParameter>();
				string seed = text;
				Func<string, IDataParameter, string> func = (current, parameter) => current + Environment.NewLine + parameter.ParameterName + " = " + parameter.Value;
				result = source.Aggregate(seed, func);
			}
			else
			{
				result = null;
			}
			return result;
		}

		protected string FormatLogSQL(string sql)
		{
			return "SQL: " + sql;
		}

		/// <summary>
		/// Maps a null or DBNull column, or a null reader, to Guid.Empty, so a missing value and an
		/// empty GUID look the same.
		/// </summary>
		protected Guid ReadGuid(IDataReader dataReader, int columnIndex)
		{
			Guid? nullGuid = this.ReadNullGuid(dataReader, columnIndex);
			Guid? guid = nullGuid;
			bool hasValue = guid.HasValue;
			Guid result;
			if (hasValue)
			{
				result = guid.Value;
			}
			else
			{
				result = Guid.Empty;
			}
			return result;
		}

		/// <summary>
		/// A null reader or a DBNull value both give 0, so a stored 0 cannot be told apart from a
		/// missing one.
		/// </summary>
		protected static int ReadInt(IDataReader dataReader, int columnIndex)
		{
			int result;
			if (dataReader == null)
			{
				result = 0;
			}
			else
			{
				if (dataReader.IsDBNull(columnIndex))
				{
					result = 0;
				}
				else
				{
					result = dataReader.GetInt32(columnIndex);
				}
			}
			return result;
		}

		/// <summary>
		/// Some providers return a Guid directly and others return another type. The fallback
		/// parses ToString(), which throws FormatException on text that is not a GUID.
		/// </summary>
		protected Guid? ReadNullGuid(IDataReader dataReader, int columnIndex)
		{
			Guid? result;
			if (dataReader == null)
			{
				result = null;
			}
			else
			{
				if (dataReader.IsDBNull(columnIndex))
				{
					result = null;
				}
				else
				{
					object value = dataReader.GetValue(columnIndex);
					if (value is Guid)
					{
						result = new Guid?((Guid)value);
					}
					else
					{
						result = new Guid?(new Guid(value.ToString()));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A null reader or a DBNull value gives null; otherwise GetString is used with no
		/// conversion.
		/// </summary>
		protected static string ReadNullString(IDataReader dataReader, int columnIndex)
		{
			string result;
			if (dataReader == null)
			{
				result = null;
			}
			else
			{
				if (dataReader.IsDBNull(columnIndex))
				{
					result = null;
				}
				else
				{
					result = dataReader.GetString(columnIndex);
				}
			}
			return result;
		}

		/// <summary>
		/// Turns null into DBNull.Value so the parameter sends SQL NULL. A maxLength of zero or
		/// less means no limit; otherwise a value of maxLength or longer is cut, e.g. ("abcdef", 4)
		/// gives "abcd".
		/// </summary>
		protected static object ToDBString(string value, int maxLength = 0)
		{
			object result;
			if (value == null)
			{
				result = DBNull.Value;
			}
			else
			{
				if (maxLength <= 0)
				{
					result = value;
				}
				else
				{
					if (value.Length < maxLength)
					{
						result = value;
					}
					else
					{
						result = value.Substring(0, maxLength);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A one-argument call binds to this overload, because C# prefers a candidate that needs no
		/// optional arguments. The value is therefore never truncated.
		/// </summary>
		protected static object ToDBString(string value)
		{
			object result;
			if (value == null)
			{
				result = DBNull.Value;
			}
			else
			{
				result = value;
			}
			return result;
		}

		/// <summary>
		/// Does nothing for a null command; otherwise the parameter is created by the command
		/// itself so it matches the provider.
		/// </summary>
		protected void AddParameter(IDbCommand dbCommand, string name, object value)
		{
			if (dbCommand != null)
			{
				IDbDataParameter dbDataParameter = dbCommand.CreateParameter();
				dbDataParameter.ParameterName = name;
				dbDataParameter.Value = value;
				((IList)dbCommand.Parameters).Add(dbDataParameter);
			}
		}

		protected virtual void BeforeExecuteUpgrade(DatabaseUpgradeAction action)
		{
		}

		/// <summary>
		/// Reports true when at least one MainConnectionTable row has the given ID within the
		/// transaction.
		/// </summary>
		protected virtual bool ConnectionExists(Guid connectionID, IDbTransaction transaction)
		{
			IDbDataParameter[] parameters = new IDbDataParameter[]
			{
				this.CreateParameter("CONNECTION_ID", base.GetGuidValue(connectionID, null))
			};
			return this.ExecuteScalar(string.Format("SELECT COUNT(ID) FROM {0}MainConnectionTable WHERE ID = @CONNECTION_ID", this.SQLTablePrefix), transaction, parameters) > 0;
		}

		protected override SecuritySubDataSource CreateSecuritySubDataSource()
		{
			return new DatabaseSecuritySubDataSource();
		}

		/// <summary>
		/// When version history is supported, the row is first stamped with UTC deletion time and
		/// user names, and then deleted in the same transaction. The DELETE runs in both cases.
		/// </summary>
		protected virtual void DeleteConnection(Connection connection, IDbTransaction dbTransaction)
		{
			bool isVersionHistorySupported = base.Log.IsVersionHistorySupported;
			if (isVersionHistorySupported)
			{
				string commandText = string.Format("UPDATE {0}MainConnectionTable SET DELETED_UTC = @DELETED_UTC, DELETED_BY_USER = @DELETED_BY_USER, DELETED_BY_WINDOWS_SID = @DELETED_BY_WINDOWS_SID WHERE ID = @CONNECTION_ID;", this.SQLTablePrefix);
				List<IDbDataParameter> parameters = new List<IDbDataParameter>();
				parameters.Add(this.CreateParameter("DELETED_UTC", DateTime.UtcNow));
				parameters.Add(this.CreateParameter("DELETED_BY_WINDOWS_SID", DatabaseConnectionDataSource.ToDBString(SecurityManager.CurrentWindowsUserName)));
				parameters.Add(this.CreateParameter("DELETED_BY_USER", DatabaseConnectionDataSource.ToDBString(SecurityManager.CurrentLoggedUserName)));
				parameters.Add(this.CreateParameter("CONNECTION_ID", base.GetGuidValue(connection.ID, null)));
				this.ExecuteNonQuery(commandText, dbTransaction, parameters.ToArray(), -1);
			}
			IDbDataParameter[] dbParameters = new IDbDataParameter[]
			{
				this.CreateParameter("CONNECTION_ID", base.GetGuidValue(connection.ID, null))
			};
			this.ExecuteNonQuery(string.Format("DELETE FROM {0}MainConnectionTable WHERE ID = @CONNECTION_ID", this.SQLTablePrefix), dbTransaction, dbParameters, -1);
		}

		/// <summary>
		/// Reads the column named by CacheFieldName from DATA_SOURCE_SETTINGS without a
		/// transaction.
		/// </summary>
		protected virtual string GetConnectionCacheID()
		{
			return this.ExecuteScalar<string>(string.Format("SELECT {1} FROM {0}DATA_SOURCE_SETTINGS", this.SQLTablePrefix, this.CacheFieldName), null);
		}
	}
}
