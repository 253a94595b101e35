/*
 * Implements the security operations of a MySQL-backed data source: capability flags, offline
 * login, password change and reset, user deletion and saving, and the server privileges given to
 * each account. Nearly every member reaches the database through the MySQLConnectionDataSource
 * property, which casts Parent, and opens a short-lived connection per operation. Three nullable
 * fields hold lazily filled session facts: the TLS protocol, whether the session is encrypted, and
 * whether the current login has SUPER. Once set, these are never reset, so they stay fixed for the
 * life of the instance. Statements that may fail without harm run through
 * ExecuteSqlAndLimitException, which logs the error instead of throwing, so the surrounding
 * transaction can still commit.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using SecurityManager = Daldevel.RemoteDesktopManager.Managers.SecurityManager;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using System;
using System.Data;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public partial class MySQLSecuritySubDataSource : DatabaseSecuritySubDataSource
	{
		/// <summary>
		/// Holds the cipher or version text from the session status query; null until
		/// RetrieveDatabaseSessionInfo runs, and set to empty when that query fails.
		/// </summary>
		private string mConnectionProtocol;

		/// <summary>
		/// Tells whether the session is encrypted; null means the status has not been queried yet.
		/// </summary>
		private bool? mIsConnectionSecured;

		/// <summary>
		/// Holds the result of the first Super_Priv lookup; later calls reuse it even if they pass
		/// a different user name.
		/// </summary>
		private bool? mIsSystemAdministrator;

		public override bool IsLicensesSupported
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Prompts for a password up to three times and checks each entry against the stored
		/// offline hash. Cancel returns false at once; only wrong passwords count toward the limit,
		/// so three wrong entries end the loop with false.
		/// </summary>
		internal override bool ConnectToDataSourceOrAskForCredentials(SecurityInfo securityInfo)
		{
			int num = 0;
			while (num < 3)
			{
				IMySQLLoginResult mySQLLoginResult = UIService.ShowMySQLLogin(securityInfo.OfflineUser, false, this.MySQLConnectionDataSource.Database, true);
				if (!mySQLLoginResult.Cancel)
				{
					if (this.ValidateOfflinePassword(securityInfo.OfflineHash, mySQLLoginResult.Password))
					{
						return true;
					}
					num++;
				}
				else
				{
					return false;
				}
			}
			return false;
		}

		public override string ConnectionProtocol
		{
			get
			{
				// Fills both session caches on first read; later reads return the cached text
				// without a query.
				if (this.mConnectionProtocol == null && !this.RetrieveDatabaseSessionInfo())
				{
					return string.Empty;
				}
				return this.mConnectionProtocol;
			}
		}

		public override string CurrentLoggedUserName
		{
			get
			{
				// Without a MySQL parent, falls back to the environment user name. With integrated
				// security, the Windows user name is returned instead of the configured connection
				// user.
				MySQLConnectionDataSource mySQLConnectionDataSource = this.MySQLConnectionDataSource;
				if (mySQLConnectionDataSource == null)
				{
					return EnvironmentUtils.UserName;
				}
				string connectionUserName = mySQLConnectionDataSource.ConnectionUserName;
				if (mySQLConnectionDataSource.IntegratedSecurity)
				{
					return SecurityManager.CurrentWindowsUserName;
				}
				return connectionUserName;
			}
		}

		public UserEntityPasswordFormat DefaultUserEntityPasswordFormat
		{
			get
			{
				return UserEntityPasswordFormat.Standart;
			}
		}

		public override bool IsChangePasswordAllowed
		{
			get
			{
				// Refuses a password change when offline, when changes are globally disallowed,
				// when the parent is not a MySQL connection, or when the connection user name is
				// empty or equals "sa" in any letter case.
				if (OfflineManager.IsOffline)
				{
					return false;
				}
				if (!SecurityManager.IsChangePasswordAllowed)
				{
					return false;
				}
				MySQLConnectionDataSource mySQLConnectionDataSource = base.Parent as MySQLConnectionDataSource;
				if (mySQLConnectionDataSource == null)
				{
					return false;
				}
				if (string.IsNullOrEmpty(mySQLConnectionDataSource.ConnectionUserName))
				{
					return false;
				}
				return mySQLConnectionDataSource.ConnectionUserName.ToLower() != "sa";
			}
		}

		public override bool IsConnectionSecured
		{
			get
			{
				// Uses the same lazy fill as ConnectionProtocol; a failed query leaves the cached
				// value false.
				if (!this.mIsConnectionSecured.HasValue && !this.RetrieveDatabaseSessionInfo())
				{
					return false;
				}
				return this.mIsConnectionSecured.GetValueOrDefault();
			}
		}

		public override bool IsConnectionUserOverrideSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsCreateDatabaseLoginSupported
		{
			get
			{
				return false;
			}
		}

		public override bool IsCustomRoleSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsDatabaseAdministrator
		{
			get
			{
				// Goes through the cached Super_Priv check, so the first read opens a connection
				// and later reads do not.
				return this.IsSystemAdministrator;
			}
		}

		public override bool IsGetRepositoryNameSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsOfflinePasswordValidationSupported
		{
			get
			{
				// Offline validation is only offered for accounts that log in with a MySQL
				// password, not with integrated security.
				return !this.MySQLConnectionDataSource.IntegratedSecurity;
			}
		}

		public override bool IsOfflineTwoFactorSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsPrivateVaultDatabaseSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsRepositorySupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsRepositorySwitchSupported
		{
			get
			{
				// Repository switch and transfer both follow IsRepositorySupported, so changing
				// that one flag toggles all three.
				return this.IsRepositorySupported;
			}
		}

		public override bool IsSQLWindowsAuthenticationSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsSystemAdministrator
		{
			get
			{
				// Checks CurrentLoggedUserName, which is the Windows name when integrated security
				// is on.
				return this.CheckSystemAdminship(this.CurrentLoggedUserName);
			}
		}

		public override bool IsTlsOptionSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsTransferRepositorySupported
		{
			get
			{
				return this.IsRepositorySupported;
			}
		}

		public override bool IsUserAccountSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsUserProfileJobTitleSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsUserProfilePhoneNumbersSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsUserProfileSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsUserRoleSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsUserTemplateSupported
		{
			get
			{
				return true;
			}
		}

		public override bool IsWindowsAuthenticationSupported
		{
			get
			{
				return true;
			}
		}

		public override string OfflinePasswordValidationWarning
		{
			get
			{
				// Puts the localized name of the native SQL login mode into the offline warning
				// template.
				return string.Format(UIResources.lblPromptForCredentialsOfflineWarningSingle, LocalizationManager.GetEnumText<SqlServerLoginMode>(SqlServerLoginMode.NativeSQL));
			}
		}

		private MySQLConnectionDataSource MySQLConnectionDataSource
		{
			get
			{
				// Gives null when Parent is another data source type; ChangePassword,
				// ResetPassword and CurrentLoggedUserName check for that.
				return base.Parent as MySQLConnectionDataSource;
			}
		}

		/// <summary>
		/// Verifies the old password, then tries SET PASSWORD FOR the named user. If that throws,
		/// it rolls back and retries SET PASSWORD for the account the connection is logged in as.
		/// It returns false, after logging both errors, only when both attempts fail. message is
		/// always left null.
		/// </summary>
		public override bool ChangePassword(UserEntity userEntity, SecureString oldPassword, SecureString newPassword, out string message)
		{
			message = null;

			MySQLConnectionDataSource mySQLConnectionDataSource = this.MySQLConnectionDataSource;
			if (mySQLConnectionDataSource == null)
			{
				return false;
			}
			if (userEntity == null)
			{
				// A null user means the change applies to the current logged-in user.
				userEntity = SecurityManager.GetCurrentLoggedInUser();
			}
			// The old password is compared with the saved password, or with the session password
			// when it is asked for at each connection.
			string a = mySQLConnectionDataSource.Password;
			if (mySQLConnectionDataSource.AlwaysAskForPassword)
			{
				a = StringUtils.FromSecureString(mySQLConnectionDataSource.ConnectionPassword);
			}
			// A mismatch returns false before any connection is opened.
			if (StringUtils.FromSecureString(oldPassword) != a)
			{
				return false;
			}
			using (IDbConnection dbConnection = mySQLConnectionDataSource.CreateDbConnection(null))
			{
				this.MySQLConnectionDataSource.OpenConnection(dbConnection);

				IDbTransaction dbTransaction = dbConnection.BeginTransaction();
				try
				{
					string sql = string.Format("SET PASSWORD FOR '{0}' = PASSWORD('{1}')",
						MySQLHelper.ProtectSingleQuote(userEntity.UserSecurity.Name),
						MySQLHelper.ProtectSingleQuote(StringUtils.FromSecureString(newPassword)));
					mySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, null, -1);
					// FLUSH PRIVILEGES failures are only logged, so they cannot stop the commit.
					this.ExecuteSqlAndLimitException(dbTransaction, "FLUSH PRIVILEGES");
					dbTransaction.Commit();
				}
				catch (Exception firstException)
				{
					// The failed transaction is rolled back before a second one is started on the
					// same connection.
					this.MySQLConnectionDataSource.Rollback(dbTransaction);
					dbTransaction = dbConnection.BeginTransaction();
					try
					{
						// Without FOR, MySQL changes the password of the account this connection
						// authenticated as.
						string sql = string.Format("SET PASSWORD = PASSWORD('{0}')",
							MySQLHelper.ProtectSingleQuote(StringUtils.FromSecureString(newPassword)));
						mySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, null, -1);
						this.ExecuteSqlAndLimitException(dbTransaction, "FLUSH PRIVILEGES");
						dbTransaction.Commit();
					}
					catch (Exception secondException)
					{
						this.MySQLConnectionDataSource.Rollback(dbTransaction);

						LogManager.LogSilentError(firstException);
						LogManager.LogSilentError(secondException);

						return false;
					}
				}
			}

			// The saved password is only replaced when it is stored in settings; options are saved
			// either way.
			if (!mySQLConnectionDataSource.AlwaysAskForPassword)
			{
				mySQLConnectionDataSource.Password = StringUtils.FromSecureString(newPassword);
			}
			OptionManager.SaveOptions(false);
			// Updates the session password so later connections use the new one.
			mySQLConnectionDataSource.ConnectionPassword = newPassword;

			return true;
		}

		/// <summary>
		/// Deletes the user's account, template, entry permission, entry and detail rows, then
		/// drops the matching MySQL login. All of this runs in one transaction: any failure except
		/// DROP USER rolls back every row, logs the error and shows a message.
		/// </summary>
		public override bool DeleteUser(UserEntity user)
		{
			bool flag = false;
			// An empty custom security string leaves the integrated-security flag false.
			if (!string.IsNullOrEmpty(user.UserSecurity.CustomSecurity))
			{
				flag = SerializationManager.LoadObjectFromString<CustomSecurity>(user.UserSecurity.CustomSecurity, true).IntegratedSecurity;
			}

			bool result;
			using (IDbConnection dbConnection = this.MySQLConnectionDataSource.CreateDbConnection(null))
			{
				this.MySQLConnectionDataSource.OpenConnection(dbConnection);
				IDbTransaction dbTransaction = dbConnection.BeginTransaction();
				try
				{
					Guid guid = user.UserSecurity.ID;

					// Uses the SQL clauses of the SQLite sub data source; the parameter names must
					// match those clauses.
					string sql = SQLiteSecuritySubDataSource.DeleteUserAccountSQLClause;
					IDbDataParameter[] array = new IDbDataParameter[]
					{
						this.MySQLConnectionDataSource.CreateParameter("@UserID", guid)
					};
					this.MySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, array, -1);

					sql = SQLiteSecuritySubDataSource.DeleteUserTemplateSQLClause;
					array = new IDbDataParameter[]
					{
						this.MySQLConnectionDataSource.CreateParameter("@UserID", guid)
					};
					this.MySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, array, -1);

					// Unlike the clauses above, the command text here is the data source prefix
					// joined to a fixed name.
					sql = this.MySQLConnectionDataSource.DataSourcePrefix + "DeleteUserInfoIDEntryIDFkFromEntryPermission";
					array = new IDbDataParameter[]
					{
						this.MySQLConnectionDataSource.CreateParameter("@UserInfoID", SecurityManager.UserInfoID),
						this.MySQLConnectionDataSource.CreateParameter("@EntryID", user.UserAccount.ID)
					};
					this.MySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, array, -1);

					sql = SQLiteSecuritySubDataSource.DeleteUserEntrySQLClause;
					array = new IDbDataParameter[]
					{
						this.MySQLConnectionDataSource.CreateParameter("@ID", guid)
					};
					this.MySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, array, -1);

					// Passes the deletion time in UTC and the acting names, each through
					// ToDBString with 0.
					sql = this.MySQLConnectionDataSource.DataSourcePrefix + "DeleteUserUserAccountDetail";
					array = new IDbDataParameter[]
					{
						this.MySQLConnectionDataSource.CreateParameter("@EntryID", user.UserAccount.ID),
						this.MySQLConnectionDataSource.CreateParameter("@DateTime", DateTime.UtcNow),
						this.MySQLConnectionDataSource.CreateParameter("@ComputerName", SubDataSource.ToDBString(SecurityManager.CurrentWindowsUserName, 0)),
						this.MySQLConnectionDataSource.CreateParameter("@UserName", SubDataSource.ToDBString(SecurityManager.CurrentLoggedUserName, 0))
					};
					this.MySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, array, -1);

					string arg = user.UserSecurity.Name;
					// Integrated accounts are looked up under the MySQL name derived from the
					// domain name, the same mapping CreateLogin uses.
					if (flag)
					{
						arg = MySQLConnectionDataSource.GetMySqlUserNameFromDomainName(arg);
					}
					// The existence check is made without this transaction.
					if (this.CheckIfUserExists(arg))
					{
						// A DROP USER failure is only logged, so the row deletions still commit.
						try
						{
							string text = string.Format("DROP USER {0}", MySQLHelper.ProtectBacktick(arg));
							this.MySQLConnectionDataSource.ExecuteNonQuery(text, dbTransaction, null, -1);
						}
						catch (Exception ex)
						{
							LogManager.LogSilentError(ex);
						}
					}

					dbTransaction.Commit();
					result = true;
				}
				catch (Exception ex)
				{
					this.MySQLConnectionDataSource.Rollback(dbTransaction);
					LogManager.LogError(ex);
					UIService.ShowValidationMessage(string.Concat(MsgResources.UnableToDeleteTheUserCrLfCrLf, ex.Message));
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Applies the MySQL-specific fix-ups to the user returned by the base lookup.
		/// </summary>
		public override UserEntity GetUser()
		{
			UserEntity user = base.GetUser();
			MySQLSecuritySubDataSource.UpdateMySQLSecuritySpecificInfo(user);
			return user;
		}

		public override UserEntity GetUser(Guid userId)
		{
			UserEntity user = base.GetUser(userId);
			MySQLSecuritySubDataSource.UpdateMySQLSecuritySpecificInfo(user);
			return user;
		}

		/// <summary>
		/// Custom users get a hashed password written to UserAccount; other user types get a MySQL
		/// SET PASSWORD. No old password is checked. Any error rolls back, is logged at debug
		/// level, and returns false.
		/// </summary>
		public override bool ResetPassword(UserEntity user, string newPassword)
		{
			if (this.MySQLConnectionDataSource == null)
			{
				return false;
			}
			using (IDbConnection dbConnection = this.MySQLConnectionDataSource.CreateDbConnection(null))
			{
				this.MySQLConnectionDataSource.OpenConnection(dbConnection);

				IDbTransaction dbTransaction = dbConnection.BeginTransaction();
				try
				{
					if (user.UserSecurity.ServerUserType == ServerUserType.Custom)
					{
						this.SavePassword(user, newPassword, dbTransaction);
					}
					else
					{
						string sql = string.Format("SET PASSWORD FOR '{0}' = PASSWORD('{1}')",
							MySQLHelper.ProtectSingleQuote(user.UserSecurity.Name),
							MySQLHelper.ProtectSingleQuote(newPassword));
						this.MySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, null, -1);
						this.ExecuteSqlAndLimitException(dbTransaction, "FLUSH PRIVILEGES");
					}
					dbTransaction.Commit();
					return true;
				}
				catch (Exception ex)
				{
					this.MySQLConnectionDataSource.Rollback(dbTransaction);
					LogManager.LogDebug(ex, false);
					return false;
				}
			}
		}

		/// <summary>
		/// Stores the hash and password format for the account ID, inside the caller's transaction.
		/// An empty password hashes to null, so the column is set to null.
		/// </summary>
		public void SavePassword(UserEntity user, string password, IDbTransaction dbTransaction)
		{
			string sql = "UPDATE UserAccount SET Password = @Password, PasswordFormat = @PasswordFormat WHERE ID = @ID";
			IDbDataParameter[] parameters = new IDbDataParameter[]
			{
				this.MySQLConnectionDataSource.CreateParameter("@Password", this.ComputePasswordHash(password)),
				this.MySQLConnectionDataSource.CreateParameter("@PasswordFormat", this.DefaultUserEntityPasswordFormat),
				this.MySQLConnectionDataSource.CreateParameter("@ID", user.UserAccount.ID)
			};

			this.MySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, parameters, -1);
		}

		public override SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SecuritySubDataSource.SaveUserInfoCustomData customData, Guid[] userGroupInfos, SaveUserElement saveElement)
		{
			// Null custom data means nothing is saved.
			if (customData == null)
			{
				return SaveDataRowResult.NothingToDo;
			}
			// Partial saves handle the repository and profile flags first, removing each flag once
			// handled. If no flag remains, the last result is returned, so the profile result
			// replaces the repository result. Example: UserRepository|UserProfile saves both,
			// reaches None, and returns the profile result. Any other remaining flag falls through
			// to the full save.
			if (saveElement != SaveUserElement.All)
			{
				SaveDataRowResult saveDataRowResult = SaveDataRowResult.NothingToDo;
				if ((saveElement & SaveUserElement.UserRepository) == SaveUserElement.UserRepository)
				{
					saveDataRowResult = this.SaveUserRepository(user);
					saveElement -= SaveUserElement.UserRepository;
				}
				if ((saveElement & SaveUserElement.UserProfile) == SaveUserElement.UserProfile)
				{
					saveDataRowResult = this.SaveUserSerials(user);
					saveElement -= SaveUserElement.UserProfile;
				}
				if (saveElement == SaveUserElement.None)
				{
					return saveDataRowResult;
				}
			}

			// The as cast passes null when the custom data is not the advanced type.
			return this.SaveUserMySQL(user, editMode, password, customData as SecuritySubDataSource.SaveUserInfoAdvancedCustomData, userGroupInfos);
		}

		/// <summary>
		/// Trims the given host after the marker text only when the configured connection host
		/// contains that same marker; otherwise the host comes back unchanged.
		/// </summary>
		internal override string TrimHostnameOuterClause(string host)
		{
			if (!string.IsNullOrEmpty(host))
			{
				if (this.MySQLConnectionDataSource.Host.Contains("rds.amazonaws.com"))
				{
					return StringUtils.TrimAfter(host, "rds.amazonaws.com", true);
				}
			}
			return host;
		}

		/// <summary>
		/// Runs the MySQL fix-ups on every user the base query returns.
		/// </summary>
		protected override T[] GetUsers<T>(int userType, Guid? userId = null)
		{
			T[] users = base.GetUsers<T>(userType, userId);
			users.ForEach(MySQLSecuritySubDataSource.UpdateMySQLSecuritySpecificInfo);
			return users;
		}

		/// <summary>
		/// Skips a null user. A missing AuthenticationType marks the server user type Undefined,
		/// the assumed flag is always cleared, and password changes are allowed only for accounts
		/// without integrated security.
		/// </summary>
		private static void UpdateMySQLSecuritySpecificInfo(UserEntity user)
		{
			if (user == null)
			{
				return;
			}
			Nullable<int> authenticationType = user.UserSecurity.AuthenticationType;
			if (!authenticationType.HasValue)
			{
				user.UserSecurity.ServerUserType = ServerUserType.Undefined;
			}
			user.UserSecurity.IsServerUserTypeAssumed = false;
			user.UserAccount.IsChangePasswordAllowed = !user.UserSecurity.GetCustomSecurityObject().IntegratedSecurity;
		}

		/// <summary>
		/// Integrated accounts are created with the Windows authentication plugin, under a MySQL
		/// name derived from the domain name and mapped to the original domain name. Other accounts
		/// get a password. Names are backtick-protected and literals are single-quote-protected.
		/// </summary>
		private void CreateLogin(string userName, string password, bool integratedSecurity, IDbTransaction dbTransaction)
		{
			string sql;
			if (integratedSecurity)
			{
				string mySqlUserName = MySQLConnectionDataSource.GetMySqlUserNameFromDomainName(userName);
				sql = string.Format("CREATE USER {0} IDENTIFIED WITH authentication_windows AS '{1}'", MySQLHelper.ProtectBacktick(mySqlUserName), MySQLHelper.ProtectSingleQuote(userName));
			}
			else
			{
				sql = string.Format("CREATE USER {0} IDENTIFIED BY '{1}'", MySQLHelper.ProtectBacktick(userName), MySQLHelper.ProtectSingleQuote(password));
			}
			this.MySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, null, -1);
		}

		/// <summary>
		/// Picks a resource SQL template for the TLS option and formats it with the database and
		/// user names. Options outside the three cases do nothing, and errors are only logged.
		/// </summary>
		private void AlterUserRemoveTlsOption(IDbTransaction dbTransaction, string databaseName, string userName, TlsOption tlsOption)
		{
			switch (tlsOption)
			{
			case TlsOption.X509:
				this.ExecuteSqlAndLimitException(dbTransaction, string.Format(LanguageResources.AlterUserRemoveTlsOptionX509, databaseName, userName));
				return;
			case TlsOption.Ssl:
				this.ExecuteSqlAndLimitException(dbTransaction, string.Format(UserResources.AlterUserRemoveTlsOptionSsl, databaseName, userName));
				return;
			case TlsOption.Any:
				this.ExecuteSqlAndLimitException(dbTransaction, string.Format(LanguageResources.AlterUserRemoveTlsOptionAnyOrUnspecified, databaseName, userName));
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Empty input gives null, which SavePassword stores as a null password. Only the Standart
		/// format, which is the default here, is hashed.
		/// </summary>
		private string ComputePasswordHash(string password)
		{
			if (string.IsNullOrEmpty(password))
			{
				return null;
			}
			if (this.DefaultUserEntityPasswordFormat == UserEntityPasswordFormat.Standart)
			{
				return AdvancedEncryptionManager.HashPassword(password);
			}
			return null;
		}

		/// <summary>
		/// Runs a statement in the given transaction and logs a failure at debug level instead of
		/// throwing.
		/// </summary>
		private void ExecuteSqlAndLimitException(IDbTransaction dbTransaction, string sql)
		{
			try
			{
				this.MySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, null, -1);
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex, false);
			}
		}

		/// <summary>
		/// Chooses the administrator or the regular statement. Errors whose message contains
		/// "already exists" are dropped without logging.
		/// </summary>
		private void ExecuteSqlAndLimitException(IDbTransaction dbTransaction, bool isAdministrator, string administratorSql, string userSql)
		{
			try
			{
				string sql = isAdministrator ? administratorSql : userSql;
				this.MySQLConnectionDataSource.ExecuteNonQuery(sql, dbTransaction, null, -1);
			}
			catch (Exception ex)
			{
				if (!ex.Message.Contains("already exists"))
				{
					LogManager.LogDebug(ex, false);
				}
			}
		}

		/// <summary>
		/// Counts mysql.user rows with this name and Super_Priv 'Y'; a count above zero gives true.
		/// An error containing "denied" is cached as false. Other errors are rethrown with nothing
		/// cached, so the next call queries again.
		/// </summary>
		private bool CheckSystemAdminship(string userName)
		{
			if (!this.mIsSystemAdministrator.HasValue)
			{
				try
				{
					using (IDbConnection dbConnection = this.MySQLConnectionDataSource.CreateDbConnection(null))
					{
						this.MySQLConnectionDataSource.OpenConnection(dbConnection);
						IDbDataParameter[] parameters = new IDbDataParameter[]
						{
							this.MySQLConnectionDataSource.CreateParameter("User", userName)
						};
						int count = this.MySQLConnectionDataSource.ExecuteScalar("SELECT count(*) FROM mysql.user where User = @User and Super_Priv = 'Y'", dbConnection, parameters);
						this.mIsSystemAdministrator = new bool?(count > 0);
					}
				}
				catch (Exception ex)
				{
					if (!ex.Message.Contains("denied"))
					{
						throw;
					}
					this.mIsSystemAdministrator = new bool?(false);
				}
			}
			return this.mIsSystemAdministrator.GetValueOrDefault();
		}

		/// <summary>
		/// First reads Ssl_cipher, whose value is in column 1; non-empty text means encrypted. If
		/// no row comes back or the query fails, it reads Ssl_version and treats only "SSL/TLS"
		/// (ignoring case) as encrypted. A failure in either step sets the caches to empty and
		/// false. It returns true on every path.
		/// </summary>
		private bool RetrieveDatabaseSessionInfo()
		{
			try
			{
				using (IDbConnection dbConnection = this.MySQLConnectionDataSource.CreateDbConnection(null))
				{
					this.MySQLConnectionDataSource.OpenConnection(dbConnection);
					using (IDataReader dataReader = this.MySQLConnectionDataSource.ExecuteReader("show status like 'Ssl_cipher'", dbConnection, null))
					{
						if (dataReader.Read())
						{
							this.mConnectionProtocol = DataReaderUtils.ReadString(dataReader, 1);
							this.mIsConnectionSecured = new bool?(!string.IsNullOrEmpty(this.mConnectionProtocol));
							return true;
						}
					}
				}
			}
			catch
			{
				// A failure here only resets the caches; the Ssl_version attempt still runs.
				this.mConnectionProtocol = string.Empty;
				this.mIsConnectionSecured = new bool?(false);
			}
			try
			{
				using (IDbConnection dbConnection = this.MySQLConnectionDataSource.CreateDbConnection(null))
				{
					this.MySQLConnectionDataSource.OpenConnection(dbConnection);
					this.mConnectionProtocol = this.MySQLConnectionDataSource.ExecuteScalar<string>("show status like 'Ssl_version'", dbConnection, null);
					this.mIsConnectionSecured = new bool?(string.Compare(this.mConnectionProtocol, "SSL/TLS", StringComparison.InvariantCultureIgnoreCase) == 0);
				}
			}
			catch
			{
				this.mConnectionProtocol = string.Empty;
				this.mIsConnectionSecured = new bool?(false);
			}
			return true;
		}

		/// <summary>
		/// Administrators get all global privileges with grant option, all privileges on the
		/// database, and CREATE USER. Other users lose global privileges and CREATE USER, keep only
		/// SELECT, INSERT, UPDATE, DELETE and EXECUTE on the database, and lose DROP and ALTER.
		/// Each statement fails on its own without stopping the rest.
		/// </summary>
		private void ProcessTlsOption(UserEntity user, bool integratedSecurity, IDbTransaction dbTransaction)
		{
			string userName = user.UserSecurity.Name;
			string databaseName = this.MySQLConnectionDataSource.Database;
			if (integratedSecurity)
			{
				userName = MySQLConnectionDataSource.GetMySqlUserNameFromDomainName(userName);
			}
			// Both names are quoted here, so the TLS templates below receive names that are
			// already quoted.
			userName = MySQLHelper.ProtectBacktick(userName);
			databaseName = MySQLHelper.ProtectBacktick(databaseName);

			this.ExecuteSqlAndLimitException(dbTransaction, user.UserSecurity.IsAdministrator, string.Format("GRANT ALL PRIVILEGES ON *.* TO {0} WITH GRANT OPTION", userName), string.Format("REVOKE ALL PRIVILEGES, GRANT OPTION FROM {0}", userName));
			this.ExecuteSqlAndLimitException(dbTransaction, user.UserSecurity.IsAdministrator, string.Format("GRANT ALL PRIVILEGES ON {0}.* TO {1}", databaseName, userName), string.Format("GRANT SELECT, INSERT, UPDATE, DELETE, EXECUTE ON {0}.* TO {1}", databaseName, userName));
			this.ExecuteSqlAndLimitException(dbTransaction, user.UserSecurity.IsAdministrator, string.Format("GRANT CREATE USER ON *.* TO {0}", userName), string.Format("REVOKE CREATE USER ON *.* FROM {0}", userName));
			if (!user.UserSecurity.IsAdministrator)
			{
				this.ExecuteSqlAndLimitException(dbTransaction, string.Format("REVOKE DROP ON {0}.* FROM {1}", databaseName, userName));
				this.ExecuteSqlAndLimitException(dbTransaction, string.Format("REVOKE ALTER ON {0}.* FROM {1}", databaseName, userName));
			}

			CustomSecurity customSecurityObject = user.UserSecurity.GetCustomSecurityObject();
			if (customSecurityObject != null)
			{
				this.AlterUserRemoveTlsOption(dbTransaction, databaseName, userName, customSecurityObject.TlsOption);
			}
			this.ExecuteSqlAndLimitException(dbTransaction, "SHOW OBJECT FROM mysql");
		}

		/// <summary>
		/// Returns true when the query returns a row for the name; it runs without a transaction.
		/// </summary>
		private bool CheckIfUserExists(string userName)
		{
			string sql = "SELECT User FROM mysql.user WHERE User = @User";
			IDbDataParameter[] parameters = new IDbDataParameter[]
			{
				this.MySQLConnectionDataSource.CreateParameter("User", userName)
			};
			return this.MySQLConnectionDataSource.ExecuteScalar<object>(sql, parameters) != null;
		}

		public MySQLSecuritySubDataSource()
		{
		}
	}
}
