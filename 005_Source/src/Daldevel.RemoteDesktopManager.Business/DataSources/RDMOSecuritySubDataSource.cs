/*
 * Supplies the security operations (users, groups, connection overrides, security provider,
 * offline password) for a parent data source that talks to a remote web client. Most members reach
 * that parent through the DataSource property. They wrap client calls in its HandleWebException
 * and then either unwrap the Data of the returned result or compare its Result to success.
 * Identity checks read the cached LoginInfo.UserInfo instead of calling the server, and
 * SetCachedUserOverrides writes back into that same object. When OfflineManager reports offline,
 * the logged user name comes from the offline engine, and both password change and the private
 * vault report unavailable.
 */
using System;
using System.Linq;
using System.IdentityModel.Tokens.Jwt;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

using System.Xml.Serialization;

using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class RDMOSecuritySubDataSource : SecuritySubDataSource
	{
        /// <summary>
        /// Cast with "as", so it is null when Parent is another type. Some members guard against
        /// that; others dereference it directly.
        /// </summary>
        protected RDMOConnectionDataSource DataSource
        {
            get { return Parent as RDMOConnectionDataSource; }
        }

        /// <summary>
        /// XmlSerializer neither writes nor reads this flag, so a deserialized instance starts at
        /// false and IsSupported stays false until a caller sets it.
        /// </summary>
        [XmlIgnore]
        public bool DataSourceAllowSharing { get; set; }
        #region Lifecycle

        /// <summary>
        /// Starts true and is cleared for the rest of this instance's life once the server call in
        /// GetConnectionOverridesHash throws. Later calls then go straight to the base
        /// implementation without contacting the server.
        /// </summary>
        private bool tryGetConnectionOverridesHash = true;

        #endregion

        #region Override Properties

        public override string ConnectionProtocol
        {
            get { return RDMConstantHelper.ConnectionProtocols.REMOTE_DESKTOP_MANAGER; }
        }

        public override bool IsDatabaseAdministrator
        {
            get
            {
                // Both administrator flags are derived from ownership of the logged-in user. A
                // missing data source, login info or user info reads as false rather than
                // throwing.
                if (this.DataSource == null || this.DataSource.LoginInfo == null || this.DataSource.LoginInfo.UserInfo == null)
                {
                    return false;
                }

                return this.DataSource.LoginInfo.UserInfo.IsOwner;
            }
        }

        public override bool IsMaximumUserReached
        {
            // Unlike the administrator flags, this has no null guard and dereferences DataSource
            // and its Client directly.
            get { return this.DataSource.HandleWebException(() => this.DataSource.Client.IsMaximumUserReached().Data); }
        }

        public override bool IsSystemAdministrator
        {
            get
            {
                if (this.DataSource == null || this.DataSource.LoginInfo == null || this.DataSource.LoginInfo.UserInfo == null)
                {
                    return false;
                }

                return this.DataSource.LoginInfo.UserInfo.IsOwner;
            }
        }

        public override bool IsChangePasswordAllowed
        {
            get { return !OfflineManager.IsOffline; }
        }

        public override bool IsConnectionUserOverrideSupported
        {
            get { return true; }
        }

        public override bool IsContentEncryptionSupported
        {
            get { return true; }
        }
        
        public override bool IsDisableUserSupported
        {
            get { return true; }
        }

        public override bool IsOfflineTwoFactorSupported
        {
            get { return true; }
        }

        public override bool IsUserTemplateSupported
        {
            get { return true; }
        }

        public override bool IsWindowsAuthenticationSupported
        {
            get { return false; }
        }

        public override bool IsPrivateVaultSupported
        {
            get
            {
                // Only the Master type can yield true, and only when online, with login info
                // present and a non-empty private vault file name. Every other type, including
                // unknown values, returns false.
                switch (Parent.PrivateVaultConnectionType)
                {
                    case PrivateVaultConnectionType.None:
                        return false;
                    case PrivateVaultConnectionType.Advanced:
                        return false;
                    case PrivateVaultConnectionType.Master:
                        if (!OfflineManager.IsOffline)
                        {
                            if (DataSource.LoginInfo != null)
                                return !string.IsNullOrEmpty(DataSource.PrivateVaultFileName);
                        }
                        return false;
                    default:
                        return false;
                }
            }
        }

        public override bool IsSupported
        {
            get { return DataSourceAllowSharing; }
        }

        public override string CurrentLoggedUserName
        {
            get
            {
                if(OfflineManager.IsOffline)
                {
                    return OfflineManager.CurrentOfflineEngine.OfflineUserName;
                }
                // The null-conditional chain yields null if the data source, client or credentials
                // are missing, which is then treated like an empty token.
                var tokenstr = DataSource?.Client?.DaldevelLoginCredentials?.BearerToken;
                if (string.IsNullOrEmpty(tokenstr))
                {
                    return string.Empty;
                }
                // The bearer token is parsed as a JWT only to read its claims. First throws
                // InvalidOperationException if the token carries no "sub" claim.
                var handler = new JwtSecurityTokenHandler();
                var token = handler.ReadJwtToken(tokenstr);
                return token.Claims.First(c => c.Type == "sub").Value;
            }
        }

        #endregion Override Properties

        #region Public Methods

        public override bool ChangeSecurityProvider(ISecurityProvider securityProvider, SecurityProviderConfigurationResult configurationResult)
        {
            RDMOConnectionDataSource dataSource = this.DataSource;
            // Returns false before touching anything when there is no matching parent or no
            // configuration result.
            if (dataSource == null || configurationResult == null)
            {
                return false;
            }

            // Connections are read outside the try, so a failure here propagates to the caller
            // instead of being shown as an error message.
            Connection[] connections = dataSource.GetConnections();
            try
            {
                DataSourceSettings dataSourceSettings = dataSource.GetDataSourceSettings();
                if (dataSourceSettings == null)
                {
                    // Without stored settings, a fresh settings object is used so the provider
                    // name and configuration can still be sent.
                    dataSourceSettings = new DataSourceSettings();
                }

                // The provider is initialized with the configuration before the connections are
                // converted with it, and before the settings record its name.
                securityProvider.Initialize((IConnectionDataSource)Parent, configurationResult);

                dataSourceSettings.SecurityProviderSettings = configurationResult.Configuration;
                dataSourceSettings.SecurityProviderName = securityProvider.Name;

                var connectionInfos = RDMOConnectionDataSource.ToConnectionInfos(Parent, connections, securityProvider);

                // A missing client makes the lambda return null, which the final check counts as
                // failure rather than an exception.
                SaveInfoEntity response = dataSource.HandleWebException(() =>
                {
                    var client = dataSource.Client;
                    if (client == null)
                    {
                        return null;
                    }

                    return client.ChangeSecurityProvider(connectionInfos, RDMOConnectionDataSource.ToRDMODataSourceSettings(dataSourceSettings));
                });

                return response != null && response.Result == BaseResultEntity.ResultType.Success;
            }
            catch (Exception ex)
            {
                // Any exception in the steps above is shown to the user as its full text and
                // reported as false.
                UIService.ShowErrorMessage(ex.ToString(), false);
                return false;
            }
        }

        public override bool DeleteGroupInfo(Guid groupInfoId)
        {
            // Success means the server's Result equals Success; there is no null check on the
            // client or its response.
            return this.DataSource.HandleWebException(() => { return this.DataSource.Client.DeleteGroupInfo(groupInfoId).Result == BaseResultEntity.ResultType.Success; });
        }

        public override bool DeleteUser(UserEntity user)
        {
            return this.DataSource.HandleWebException(() => { return this.DataSource.Client.DeleteUserInfo(user.UserSecurity.ID).Result == BaseResultEntity.ResultType.Success; });
        }

        public override string GetConnectionOverridesHash()
        {
            // Once an earlier server call has failed, the server is not tried again and the base
            // hash is returned.
            if (this.tryGetConnectionOverridesHash == false)
            {
                return base.GetConnectionOverridesHash();
            }

            try
            {
                // The result is cast to BaseResultEntity and then to string through that type's
                // explicit conversion. The two casts throw if the returned object does not fit.
                var infoData = (BaseResultEntity)this.DataSource.HandleWebException(() => this.DataSource.Client.GetConnectionOverridesHash());
                return (string)infoData;
            }
            catch
            {
                this.tryGetConnectionOverridesHash = false;
            }

            return base.GetConnectionOverridesHash();
        }

        public override GroupInfoEntity[] GetGroupInfos(Guid userInfoId)
        {
            return this.DataSource.HandleWebException(() =>
            {
                var items = this.DataSource.Client.GetGroupInfosByUserInfoId(userInfoId);
                // A null response from the client maps to a null array, not an empty one. The same
                // pattern is used by the other list getters below.
                if (items == null)
                {
                    return null;
                }

                return items.Data;
            });
        }

        public override GroupInfoEntity[] GetGroupInfos()
        {
            return this.DataSource.HandleWebException(() =>
            {
                var items = this.DataSource.Client.GetGroupInfos();
                if (items == null)
                {
                    return null;
                }

                return items.Data;
            });
        }

        public override string GetPrivateConnections()
        {
            Guid dataSourceId = this.DataSource.ID;
            // The private data source is looked up by this data source's ID in string form. A
            // missing entry or one of a different type yields an empty string.
            var privateDataSource = Managers.PrivateConnectionManager.GetPrivateDataSource(dataSourceId.ToString()) as DaldevelOnlineDriveConnectionDataSource;
            if (privateDataSource == null)
            {
                return string.Empty;
            }

            return privateDataSource.GetXmlConnections();
        }

        public override UserEntity GetUser()
        {
            if (DataSource.LoginInfo is null && DataSource.Client is null)
                return null;
            // Without login info there is no cached user to describe, so null is returned.
            if (this.DataSource.LoginInfo == null)
                return null;

            var user = this.DataSource.LoginInfo.UserInfo;

            // Built entirely from the cached login info, with no server call, unlike
            // GetUser(Guid), which asks the server for the given ID.
            var userEntity = UserEntity.Create();
            userEntity.UserSecurity.ID = user.ID;
            userEntity.UserSecurity.Name = user.Name;
            userEntity.UserAccount.FullName = user.FullName;
            userEntity.UserSecurity.CanAdd = user.CanAdd;
            userEntity.UserSecurity.CanDelete = user.CanDelete;
            userEntity.UserSecurity.CanEdit = user.CanEdit;
            userEntity.UserSecurity.IsAdministrator = user.IsAdministrator;
            userEntity.UserSecurity.CustomSecurity = user.CustomSecurity;
            userEntity.UserSecurity.IsEnabled = user.IsEnabled;
            userEntity.UserAccount.IsOwner = user.IsOwner;
            userEntity.UserAccount.ConnectionOverrides = user.ConnectionOverrides;

            userEntity.UserSecurity.HasAccessRDM = user.HasAccessRDM;
            userEntity.UserSecurity.HasAccessPVM = user.HasAccessPVM;
            userEntity.UserSecurity.HasAccessWeb = user.HasAccessWeb;
            userEntity.UserSecurity.HasAccessWebLogin = user.HasAccessWebLogin;
            userEntity.UserSecurity.HasAccessLauncher = user.HasAccessLauncher;

            return userEntity;
        }

        public override UserEntity GetUser(Guid userId)
        {
            // Returns the server's Data payload, or null when the client gives no response.
            return this.DataSource.HandleWebException(() =>
            {
                var info = this.DataSource.Client.GetUser(userId);
                if (info == null)
                {
                    return null;
                }

                return info.Data;
            });
        }

        public override Guid[] GetUserGroupInfos(Guid userInfoID)
        {
            return this.DataSource.HandleWebException(() =>
            {
                var items = this.DataSource.Client.GetUserGroupInfos(userInfoID);
                if (items == null)
                {
                    return null;
                }

                return items.Data;
            });
        }

        public override UserEntity[] GetUsers()
        {
            return this.DataSource.HandleWebException(() =>
            {
                var users = this.DataSource.Client.GetUsers();
                if (users == null)
                {
                    return null;
                }

                return users.Data;
            });
        }

        public override SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo)
        {
            SaveInfoEntity response = this.DataSource.HandleWebException(() => { return this.DataSource.Client.SaveGroupInfo(groupInfo.Name, RDMOBusinessHelper.ToRDMGroupInfo(groupInfo)); });

            // The response is read without a null check, so a null from HandleWebException would
            // throw here.
            if (response.Result == BaseResultEntity.ResultType.Success)
            {
                // Whether the save counts as new or as an update is decided by asking
                // GroupInfoManager whether it already knows this group.
                bool isNew = !GroupInfoManager.GroupInfoExists(groupInfo);

                if (isNew)
                {
                    return SaveDataRowResult.Success;
                }

                return SaveDataRowResult.Updated;
            }

            return SaveDataRowResult.Failure;
        }

        public override SaveDataRowResult SaveUser(UserEntity user, bool editMode, string password, SecuritySubDataSource.SaveUserInfoCustomData customData, Guid[] userGroupInfos, SaveUserElement saveElement)
        {
            // A null group list becomes empty, so user.Groups is always assigned and the user is
            // saved with no groups.
            if (userGroupInfos == null)
            {
                userGroupInfos = new Guid[0];
            }

            // Group IDs are sent as strings, for example a Guid becomes its default hyphenated
            // form.
            user.Groups = userGroupInfos.Select((x) => { return x.ToString(); }).ToArray();

            BaseResultEntity response = this.DataSource.HandleWebException(() => { return this.DataSource.Client.SaveUser(user); });

            if (response.Result == BaseResultEntity.ResultType.Success)
            {
                // The result follows the caller's editMode, not anything in the server response.
                return editMode ? SaveDataRowResult.Updated : SaveDataRowResult.Success;
            }
            else
            {
                // The server response is appended to the message through its explicit string
                // conversion.
                UIService.ShowErrorMessage(MsgResources.UnableToSaveTheUser + (String)response, false);
                return SaveDataRowResult.Failure;
            }
        }

        public override void SaveUserSettings()
        {
            // Sends the current user settings value taken from the global
            // SecurityManager.CustomSecurity, which must be a BaseCustomSecurity. The server
            // result is discarded.
            this.DataSource.HandleWebException(() => { return this.DataSource.Client.SaveUserSettings(((BaseCustomSecurity)SecurityManager.CustomSecurity).UserSettingsValue); });
        }

        public override void SetCachedUserOverrides(string value)
        {
            // Silently does nothing when there is no cached user to update.
            if (this.DataSource == null || this.DataSource.LoginInfo == null || this.DataSource.LoginInfo.UserInfo == null)
            {
                return;
            }

            this.DataSource.LoginInfo.UserInfo.ConnectionOverrides = value;
        }

        public override ServerUserType[] SupportedServerUserTypes()
        {
            // Only manually created users can be made on this server.
            return new ServerUserType[] { ServerUserType.Manual };
        }

        public override bool ValidateUserName(string userName, bool integratedSecurity, bool isNew)
        {
            // An empty or null name is rejected without a message, while a non-empty name that is
            // not a valid email shows an error first.
            if (!string.IsNullOrEmpty(userName))
            {
                if (ValidationHelper.IsValidEmail(userName) == false)
                {
                    UIService.ShowErrorMessage(MsgResources.TheUserNameMustBeAValidEmail, false);
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        public override bool ValidateOfflinePassword(SecurityInfo securityInfo)
        {
            var prompt = Managers.ConnectionManager.DataSourceSettings.PromptForOfflinePassword;

            // Only the EveryoneOnce policy requires the check; every other policy accepts without
            // prompting.
            if (prompt != PromptForOfflinePassword.EveryoneOnce)
            {
                return true;
            }

            if (securityInfo == null)
            {
                return false;
            }

            // Allows three attempts. Canceling returns false at once. Each attempt hashes the
            // entered password and compares it to the stored OfflineHash. For example, wrong,
            // wrong, then right returns true on the third pass, while three wrong entries leave
            // the loop and return false.
            int count = 0;
            while (count < 3)
            {
                var offlineAuthentication = UIService.ShowRDMOLogin(securityInfo.OfflineUser, string.Empty, RDMOLoginMode.Offline, false);
                if (offlineAuthentication.Canceled)
                {
                    return false;
                }

                var hash = EncryptionManager.CreateHash(offlineAuthentication.Password);
                if (securityInfo.OfflineHash == hash)
                {
                    return true;
                }
                count++;
            }

            return false;
        }

        #endregion Public Methods
	}
}
