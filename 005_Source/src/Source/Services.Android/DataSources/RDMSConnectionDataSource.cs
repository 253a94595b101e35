/*
 * Part of a partial connection data source. It holds the state for a two-factor step and saves a
 * two-factor setup for the logged-in account, logging off when the save fails. It also adapts a
 * permission model to the permission-provider interface and forwards the interface's repository ID
 * to the base property.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    #region

    using System.Collections.Generic;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Properties;
    using Daldevel.Server.ApiWrapper.Models;
    using Daldevel.Utils;

    #endregion

    public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
    {
        #region Two factor

        /// <summary>
        /// Keeps the connection and its entity together during a two-factor step; Cleanup drops
        /// both references.
        /// </summary>
        private class TwoFactorImpl
        {
            public Connection connection { get; set; }
            public Entities.ConnectionInfoEntity connectionInfoEntity { get; set; }

            public void Cleanup()
            {
                connectionInfoEntity = null;
                connection = null;
            }
        }

        #endregion

        #region Two factor

        /// <summary>
        /// Blocks on the save through Result. It returns true only on Success; any other result
        /// shows a message, logs off and returns false.
        /// </summary>
        private bool ConfigureTwoFactor()
        {
            var configuration = new TwoFactorInfo();
            configuration.AccountName = LoggedUserName;
            configuration.IsConfigured = true;
            configuration.AuthenticationType = TwoFactorAuthenticationType.Daldevel;

            if (Client.SaveTwoFactorInfo(configuration).Result == SaveResult.Success)
            {
                Kernel.UIService.ShowMessage(MsgResources.TwoFactorConfigurationSuccessed);
                return true;
            }
            else
            {
                Kernel.UIService.ShowMessage(MsgResources.UnableToSaveTwoFactor);
            }

            Logoff(true);

            return false;
        }

        #endregion

        #region Permissions
        class PermissionsProviderImpl : IPermissionsProvider
        {
            public PermissionsProviderImpl(DataSourcePermissionModel model)
            {
                Model = model;
            }

            /// <summary>
            /// The getter builds a new array from the model on each read. The setter swaps in a
            /// fresh model filled from the value, so nothing from the old model is kept.
            /// </summary>
            public DataSourcePermission[] Permissions
            {
                get { return Model.ToArray(); }
                set
                {
                    Model = new DataSourcePermissionModel();
                    Model.FillFromPermissions(value);
                }
            }

            private DataSourcePermissionModel Model { get; set; }

            public PermissionDataSourceSecurityRoleInfo GetPermissions(SecurityRoleDataSourceRight right)
            {
                // Takes the first entry for this right. With no entry, the result has the Default
                // override and null roles.
                DataSourcePermission permissions = this.Permissions.FirstOrDefault(p => p.Right == right);
                return new PermissionDataSourceSecurityRoleInfo(right)

                       {
                            Override = permissions != null ? permissions.Override : SecurityRoleOverride.Default,
                            Roles = permissions != null ? permissions.Roles : null
                       };
            }

            public void SetPermissions(PermissionDataSourceSecurityRoleInfo roleInfo)
            {
                if (roleInfo == null)
                    return;

                // Custom with no roles is changed to Default, and this changes the caller's
                // object.
                if (roleInfo.Override == SecurityRoleOverride.Custom && ExtensionUtils.IsEmpty(roleInfo.Roles))
                {
                    roleInfo.Override = SecurityRoleOverride.Default;
                }

                // Drops every entry for this right and appends the new one, so duplicates collapse
                // into one. For example, with [View, Edit], setting Edit gives [View, new Edit].
                var permissions = new List<DataSourcePermission>(this.Permissions.Where(p => p.Right != roleInfo.Right));
                permissions.Add(roleInfo.ToPermission());
                this.Permissions = permissions.ToArray();
            }
        }

        #endregion

        #region Properties - Override

        string IRDMSConnectionDataSource.RepositoryID
        {
            get { return base.RepositoryID; }
            set { base.RepositoryID = value; }
        }
        #endregion
    }
}
