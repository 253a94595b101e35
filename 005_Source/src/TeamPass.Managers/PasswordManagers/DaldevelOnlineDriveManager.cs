/*
 * Keeps a signed-in session with an online service and lists its drive data sources. The WebClient
 * property creates the shared client on first use. The public Login runs login attempts under a
 * wait dialog until one succeeds or a failure ends the loop, showing a message for each result.
 * isLogged is set only by a successful Login and cleared by Logoff. GetDriveDataSources logs in
 * first when needed and returns an empty array when no client results. Dispose drops the client
 * and disposes the stored password.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.Utils;
using System;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public class DaldevelOnlineDriveManager : IDisposable, ICloudDataSource
    {
        /// <summary>
        /// Set only in the constructor; passed both to client creation and to every login attempt.
        /// </summary>
        readonly string initialUsername;
        SecureString password;
        bool alwaysAskPassword;
        bool isLogged;
        string server;

        bool useDefaultDaldevelOnlineCredentials;

        public bool AlwaysAskPassword
        {
            get { return alwaysAskPassword; }
            private set { alwaysAskPassword = value; }
        }

        public bool IsLogged
        {
            get { return isLogged; }
            private set { isLogged = value; }
        }

        public string Password
        {
            // Converts the SecureString back to a plain string on every read.
            get { return StringUtils.FromSecureString(password); }
            private set { password = StringUtils.ToSecureString(value); }
        }

        IRDMOClient rdmoClient;

        public string Server
        {
            get { return server; }
            private set { server = value; }
        }

        public bool UseDefaultDaldevelOnlineCredentials
        {
            get { return useDefaultDaldevelOnlineCredentials; }
            private set { useDefaultDaldevelOnlineCredentials = value; }
        }

        /// <summary>
        /// Null until WebClient has created a client or a login has assigned one.
        /// </summary>
        public string UserName => rdmoClient?.Email;

        public DaldevelOnlineDriveManager(string initialUsername, string serverUrl, bool alwaysAskPassword)
        {
            this.initialUsername = initialUsername;
            Server = serverUrl;
            AlwaysAskPassword = alwaysAskPassword;
        }

        /// <summary>
        /// Runs one login attempt inside the wait dialog and passes out the result through the
        /// closure variable. The result stays null unless the callback assigns it, which the caller
        /// then handles like a failure.
        /// </summary>
        private RDMOLoginEntity Login(IRDMOClient client, bool forcePrompt, string source)
        {
            RDMOLoginEntity result = null;
            var _client = client;
            UIService.ShowWaitProgress(MsgResources.ConnectingToRemoteDesktopManagerOnline, () =>
            {
                result = _client.Login(initialUsername, null, forcePrompt, source, string.Empty);
            }, null);            
            return result;
        }      

        private IRDMOClient WebClient
        {
            get
            {
                // The client is created lazily and reused. If GetDriveDataSources stores a null
                // login result here, the next access creates a new client.
                if (rdmoClient == null)
                {
                    rdmoClient = CloudManager.CreateWebClient(this, initialUsername);
                }
                return rdmoClient;
            }
        }

        #region ICloudDataSource

        /// <summary>
        /// Uses no forced prompt and a null source, so a failed attempt ends after one try instead
        /// of retrying.
        /// </summary>
        void ICloudDataSource.Login()
        {
            Login(false, null);
        }

        #endregion


        public void Dispose()
        {
            if (rdmoClient != null)
            {
                rdmoClient = null;
            }

            if (password != null)
            {
                password.Dispose();
                password = null;
            }

        }

        /// <summary>
        /// The login result replaces rdmoClient. A failed login therefore leaves it null and yields
        /// an empty array. When already logged in, the existing client is used without
        /// re-authenticating.
        /// </summary>
        public RDMODriveDataSourceInfo[] GetDriveDataSources()
        {
            if (!IsLogged)
            {
                rdmoClient = Login(false, null);
            }

            if (rdmoClient == null)
            {
                return new RDMODriveDataSourceInfo[0];
            }

            return rdmoClient.GetDriveDataSources();
        }

        /// <summary>
        /// Authenticates the client. Will prompt for credentials if needed.
        /// </summary>
        /// <param name="forcePrompt">Args used to force the data source to prompt for login.</param>
        public IRDMOClient Login(bool forcePrompt, string source)
        {
            // With no server, returns null without creating a client or prompting.
            if (string.IsNullOrEmpty(Server))
            {
                return null;
            }

            var client = WebClient;
            // Cleared once per call, before any attempt in the loop.
            client.UserCanceled = false;

            // If IsLogged is already true, the loop is skipped and the method returns null, not
            // the client.
            while (!IsLogged)
            {
                var entity = Login(client, forcePrompt, source);
                RDMOManager.ProcessMessages(entity);

                // A null entity gives a null Result, which falls to the default branch and its
                // generic credentials message.
                switch (entity?.Result)
                {
                    case RDMOLoginResult.Ok:
                    case RDMOLoginResult.AlmostOutdated:
                        // AlmostOutdated still counts as a success: the header is persisted and
                        // the session is marked logged. The grace-period message is then shown.
                        client.PersistHeader(entity);
                        IsLogged = true;
                        if (entity.Result == RDMOLoginResult.AlmostOutdated)
                        {
                            UIService.ShowMessage(MsgResources.YourRemoteDesktopManagerOnlineSubscriptionIsExpiredYouAreInGracePeriod);
                        }
                        return client;
                    case RDMOLoginResult.Disabled:
                        UIService.ShowRDMOExpiredSubscriptionMessage(MsgResources.YourRemoteDesktopManagerOnlineDataSourceIsDisabled);
                        break;
                    case RDMOLoginResult.DSAlmostOutdated:
                        UIService.ShowRDMOExpiredSubscriptionMessage(MsgResources.YourRemoteDesktopManagerOnlineDataSourceSubscriptionIsExpiredOnlyTheOwnerCanConnect);
                        break;
                    case RDMOLoginResult.DSInvalidOrExpired:
                        UIService.ShowErrorMessage(MsgResources.TheCurrentDataSourceSubscriptionIsInvalid);
                        break;
                    case RDMOLoginResult.TooMuchUser:
                        UIService.ShowErrorMessage(MsgResources.TooManyUsersConfiguredForTheCurrentRemoteDesktopManagerOnlineSubscription);
                        break;
                    case RDMOLoginResult.UserDisabled:
                        UIService.ShowErrorMessage(MsgResources.TheUserIsDisabled);
                        break;
                    case RDMOLoginResult.UserLocked:
                        UIService.ShowErrorMessage(MsgResources.TheUserIsLocked);
                        break;
                    case RDMOLoginResult.UserNotFound:
                        UIService.ShowErrorMessage(MsgResources.TheUserIsNotFound);
                        break;
                    case RDMOLoginResult.UserNotApproved:
                        UIService.ShowErrorMessage(MsgResources.TheUserIsNotApproved);
                        break;
                    case RDMOLoginResult.DSNotFound:
                        UIService.ShowErrorMessage(MsgResources.InvalidOrDeletedDataSource);
                        break;
                    // Covers a null entity and any result not listed above.
                    default:
                        UIService.ShowErrorMessage(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials);
                        break;
                }

                // Retrying happens only when the source matches the vault data source type name
                // and the attempt returned an entity that was not canceled. For example, a wrong
                // password with a null source shows its message once and returns null.
                if (source == null ||
                    source != DataSourceType.RemoteDesktopManagerVault.ToString() ||
                    entity == null ||
                    entity.UserCanceled)
                {
                    return null;                    
                }
            }

            // Reached only when the session was already logged in on entry.
            return null;
        }

        /// <summary>
        /// Clearing the flag makes the next Login or GetDriveDataSources authenticate again.
        /// Accessing WebClient creates a client if none exists before resetting it. Passing false
        /// keeps the stored password.
        /// </summary>
        public void Logoff(bool resetCredentials = true)
        {
            IsLogged = false;

            WebClient.ResetWebClient();

            if (resetCredentials)
            {
                password = null;
            }
        }
    }

}
