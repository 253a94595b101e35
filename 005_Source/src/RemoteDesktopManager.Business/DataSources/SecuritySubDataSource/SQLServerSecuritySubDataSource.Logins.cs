using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The SQL Server logins and users of the RDM users: the commands that create them, grant them their rights and
    /// tell how the data source is connected.
    /// </summary>
    public partial class SQLServerSecuritySubDataSource
    {
        /// <summary>
        /// Runs a security command on the transaction, else on the connection. A command that fails is logged and
        /// added to the errors instead of stopping the others.
        /// </summary>
        private void ExecuteSqlCommand(string command, IDbConnection sqlConn, IDbTransaction sqlTrans, List<string> errors)
        {
            try
            {
                if (sqlTrans != null)
                {
                    Parent.ExecuteNonQuery(command, sqlTrans);
                }
                else
                {
                    Parent.ExecuteNonQuery(command, sqlConn);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(string.Format("The command failed: {0}", ex.Message), DebugLevel.Warning);
                errors?.Add(command);
            }
        }

        /// <summary>
        /// Reads how the session is connected to the server: its transport and whether it is encrypted.
        /// </summary>
        private bool LoadConnectionInfo()
        {
            try
            {
                DataTable table = Parent.GetData("SELECT net_transport, encrypt_option FROM sys.dm_exec_connections WHERE session_id = @@SPID");
                if (table.Rows.Count == 0)
                {
                    return false;
                }

                _connectionProtocol = Convert.ToString(table.Rows[0]["net_transport"]);
                _isConnectionSecured = string.Equals(Convert.ToString(table.Rows[0]["encrypt_option"]), "TRUE", StringComparison.OrdinalIgnoreCase);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return false;
            }
        }

        /// <summary>
        /// Every user reads and writes the data of the database.
        /// </summary>
        private void GrantDefaultPermissions(UserEntity user, IDbTransaction sqlTrans, string userName, List<string> errors)
        {
            ExecuteSqlCommand(string.Format("GRANT SELECT, INSERT, UPDATE, DELETE ON SCHEMA::[dbo] TO [{0}]", FormatName(userName)), null, sqlTrans, errors);
        }

        /// <summary>
        /// An administrator controls the schema (and may grant it); the right is taken back from the others.
        /// </summary>
        private void GrantAdministratorPermissions(UserEntity user, IDbTransaction sqlTrans, string userName, List<string> errors)
        {
            string command = user.UserSecurity.IsAdministrator
                ? "GRANT CONTROL ON SCHEMA::[dbo] TO [{0}] WITH GRANT OPTION"
                : "REVOKE CONTROL ON SCHEMA::[dbo] FROM [{0}] CASCADE";
            ExecuteSqlCommand(string.Format(command, FormatName(userName)), null, sqlTrans, errors);
        }

        /// <summary>
        /// The user joins the RDM database role of its kind, when the database has it.
        /// </summary>
        private void GrantRolePermissions(UserEntity user, IDbTransaction sqlTrans, string userName, List<string> errors)
        {
            string roleName = user.UserSecurity.IsAdministrator ? "RDMAdminRole" : "RDMUserRole";
            if (DatabaseRoleExists(roleName, sqlTrans))
            {
                ExecuteSqlCommand(string.Format("ALTER ROLE [{0}] ADD MEMBER [{1}]", roleName, FormatName(userName)), null, sqlTrans, errors);
            }
        }

        /// <summary>
        /// Saves a user of an Azure SQL database: a new user with a password is a user of the database itself, an
        /// Azure AD user comes from the external provider.
        /// </summary>
        private SaveDataRowResult SaveUserAzure(UserEntity user, bool editMode, string password, SaveUserInfoAdvancedCustomData customData, Guid[] userGroupInfos)
        {
            return SaveUser(user, editMode, password, userGroupInfos, true);
        }

        /// <summary>
        /// Saves a user of a SQL Server database: a new SQL Server user gets a server login, then the user of the
        /// database, its rows and its rights.
        /// </summary>
        private SaveDataRowResult SaveUserDefault(UserEntity user, bool editMode, string password, SaveUserInfoAdvancedCustomData customData, Guid[] userGroupInfos)
        {
            return SaveUser(user, editMode, password, userGroupInfos, false);
        }

        private SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, Guid[] userGroupInfos, bool azure)
        {
            var errors = new List<string>();
            CustomSecurity customSecurity = user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity();
            ServerUserType userType = user.UserSecurity.ServerUserType;
            string userName = GetConnectionUserName(user, customSecurity);
            bool databaseUserOnly = azure && (customSecurity.ContainedDatabaseUser || userType == ServerUserType.SQLAzureADUser);

            if (!editMode && userType == ServerUserType.SQLServerUser && !databaseUserOnly && !customSecurity.IntegratedSecurity && !string.IsNullOrEmpty(password))
            {
                using (var masterConn = Parent.CreateDbConnection(MasterConnectionString(false)))
                {
                    Parent.OpenConnection(masterConn);
                    ExecuteUserLogin(userName, password, false, masterConn, errors);
                }
            }

            using (var sqlConn = Parent.CreateDbConnection())
            {
                Parent.OpenConnection(sqlConn);
                IDbTransaction sqlTrans = sqlConn.BeginTransaction();
                try
                {
                    if (!editMode && userType != ServerUserType.Custom && !DatabaseUserExists(userName, sqlTrans))
                    {
                        if (userType == ServerUserType.SQLAzureADUser)
                        {
                            ExecuteSqlCommand(string.Format("CREATE USER [{0}] FROM EXTERNAL PROVIDER", FormatName(userName)), null, sqlTrans, errors);
                        }
                        else if (databaseUserOnly && !string.IsNullOrEmpty(password))
                        {
                            ExecuteSqlCommand(string.Format("CREATE USER [{0}] WITH PASSWORD = '{1}'", FormatName(userName), password.Replace("'", "''")), null, sqlTrans, errors);
                        }
                        else
                        {
                            ExecuteAddUserToDatabase(userName, sqlTrans, errors);
                        }
                    }

                    SaveDataRowResult result = SaveJustInfoUser(user, editMode, password, sqlTrans, userGroupInfos, errors);

                    if (userType == ServerUserType.Custom && !string.IsNullOrEmpty(password))
                    {
                        using (IDbTransaction passwordTrans = sqlConn.BeginTransaction())
                        {
                            SavePassword(user, password, passwordTrans);
                            passwordTrans.Commit();
                        }
                    }

                    if (errors.Count > 0)
                    {
                        // The user is saved, but not the login or the rights the failed commands were to give it.
                        ShowFailedCommandsWarning(errors);
                        return result == SaveDataRowResult.Error ? result : SaveDataRowResult.OK;
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    Parent.Rollback(sqlTrans);
                    LogManager.LogError(ex);
                    return SaveDataRowResult.Error;
                }
            }
        }
    }
}
