/*
 * Exposes user account operations as an IUserService instance by forwarding each method to the
 * static UserManager, with arguments and results unchanged. The class holds no state; ServiceName
 * is the only member answered locally.
 */
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class UserService : IUserService
    {
        public string ServiceName => "User Service";

        public DataTable CreateUserInfoDataTable()
        {
            return UserManager.CreateUserInfoDataTable();
        }

        public bool DeleteUser(UserEntity user)
        {
            return UserManager.DeleteUser(user);
        }

        /// <summary>
        /// useCache defaults to true and is forwarded as given.
        /// </summary>
        public UserEntity[] GetAllUsers(bool useCache = true)
        {
            return UserManager.GetAllUsers(useCache);
        }

        public string GetUserNameByUserInfoID(Guid userInfoID)
        {
            return UserManager.GetUserNameByUserInfoID(userInfoID);
        }

        public List<KeyValuePair<string, Guid>> GetUserNamesForComboBox()
        {
            return UserManager.GetUserNamesForComboBox();
        }

        /// <summary>
        /// All six arguments pass straight through, and the SaveDataRowResult from UserManager is
        /// returned unchanged.
        /// </summary>
        public SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SecuritySubDataSource.SaveUserInfoCustomData customData, Guid[] userGroupInfos, SaveUserElement saveElement)
        {
            return UserManager.SaveUser(user, editMode, password, customData, userGroupInfos, saveElement);
        }

        /// <summary>
        /// The caller-supplied ISecurityManager is handed on, so the duplicate check runs against
        /// that manager rather than one chosen here.
        /// </summary>
        public bool UserInfoDuplicateExists(string name, string existingID, ISecurityManager manager)
        {
            return UserManager.UserInfoDuplicateExists(name, existingID, manager);
        }
    }
}
