using System;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Saves a user of a MySQL data source: its MySQL login, its rows in the security tables and its privileges.
    /// </summary>
    public partial class MySQLSecuritySubDataSource
    {
        private SaveDataRowResult SaveUserMySQL(UserEntity user, bool editMode, string password, SaveUserInfoAdvancedCustomData customData, Guid[] userGroupInfos)
        {
            CustomSecurity customSecurity = user.UserSecurity.GetCustomSecurityObject() ?? new CustomSecurity();
            bool integratedSecurity = customSecurity.IntegratedSecurity;
            bool createLogin = !editMode && user.UserSecurity.ServerUserType != ServerUserType.Custom && !CheckIfUserExists(integratedSecurity ? MySQLConnectionDataSource.GetMySqlUserNameFromDomainName(user.UserSecurity.Name) : user.UserSecurity.Name);
            UpdateMySQLSecuritySpecificInfo(user);

            using (IDbConnection dbConnection = this.MySQLConnectionDataSource.CreateDbConnection(null))
            {
                this.MySQLConnectionDataSource.OpenConnection(dbConnection);
                IDbTransaction dbTransaction = dbConnection.BeginTransaction();
                try
                {
                    if (createLogin)
                    {
                        CreateLogin(user.UserSecurity.Name, password, integratedSecurity, dbTransaction);
                    }

                    bool added = UpsertUserAccount(user, dbTransaction);
                    UpsertUserSecurity(user, dbTransaction);
                    UpsertUserProfile(user, dbTransaction);
                    SaveUserInfoGroups(user, userGroupInfos, dbTransaction);
                    SaveCustomRoles(user, dbTransaction);

                    if (user.UserSecurity.ServerUserType == ServerUserType.Custom && !string.IsNullOrEmpty(password))
                    {
                        SavePassword(user, password, dbTransaction);
                    }

                    if (user.UserSecurity.ServerUserType != ServerUserType.Custom)
                    {
                        ProcessTlsOption(user, integratedSecurity, dbTransaction);
                    }

                    dbTransaction.Commit();
                    return added ? SaveDataRowResult.Added : SaveDataRowResult.OK;
                }
                catch (Exception e)
                {
                    return ProcessUnableToSaveUserInfo(dbTransaction, e);
                }
            }
        }
    }
}
