using System.Collections.Generic;
using System.Net;
using Daldevel.Cloud.ApiWrapper;
using Daldevel.Hub.Interoperability.Entities.Authentication;
using Daldevel.IdentityModel;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.WebAuthentication;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// Client of the vendor cloud account (Remote Desktop Manager Online) through the cloud web client of its server
    /// (<see cref="ICloudDataSource.Server"/>, API under /api/). The login gets its tokens from the sign-in service
    /// (<see cref="WebAuthentication"/>: application password, saved refresh token, else the browser sign-in), then
    /// opens the session on the cloud; a refused token is refreshed once.
    /// </summary>
    public class RDMOWebApiClient : IRDMOClient
    {
        private const string API_ROUTE = "/api/";

        private DaldevelAuthenticationContext authenticationContext;
        private CloudWebClient webClient;

        public RDMOWebApiClient(ICloudDataSource dataSource)
        {
            DataSource = dataSource;
        }

        public ICloudDataSource DataSource { get; private set; }

        public string BearerToken { get; private set; }

        public string Email { get; private set; }

        /// <summary>The user name proposed at the login.</summary>
        public string InitialUserName { get; set; }

        public string RefreshToken { get; private set; }

        public bool UserCanceled { get; set; }

        /// <summary>The web client of the cloud server, null when the data source names no server.</summary>
        public CloudWebClient WebClient
        {
            get
            {
                if (webClient == null && !string.IsNullOrEmpty(DataSource?.Server))
                {
                    webClient = new CloudWebClient(DataSource.Server.TrimEnd('/') + API_ROUTE, authenticationContext);
                    webClient.OnRefreshToken += RefreshBearerToken;
                }

                if (webClient != null)
                {
                    webClient.DaldevelLoginCredentials = new DaldevelLoginCredentials(Email ?? InitialUserName, BearerToken, RefreshToken, null, authenticationContext);
                }

                return webClient;
            }
        }

        /// <summary>Keeps the tokens the sign-in service gave (or refreshed).</summary>
        public void UpdateTokens(LucidTokens tokens)
        {
            if (tokens == null)
            {
                return;
            }

            BearerToken = tokens.AccessToken;
            RefreshToken = tokens.RefreshToken;
        }

        public RDMOLoginEntity Login(string userName, string password, bool forcePrompt, string source, string twoFactorCode)
        {
            ResetWebClient();
            InitialUserName = userName ?? InitialUserName;
            UserCanceled = false;

            authenticationContext = CloudManager.CreateAuthenticationContext();
            authenticationContext.ForcePrompt = forcePrompt;
            var authentication = new WebAuthentication(authenticationContext);

            if (!string.IsNullOrEmpty(password))
            {
                BearerToken = authentication.ApplicationPasswordToken(InitialUserName, password);
                Email = InitialUserName;
            }
            else
            {
                string savedRefreshToken = forcePrompt ? null : LucidManager.GetRefreshToken(InitialUserName);
                if (!string.IsNullOrEmpty(savedRefreshToken))
                {
                    var tokens = authentication.RefreshToken(savedRefreshToken);
                    RefreshToken = tokens.Item1;
                    BearerToken = tokens.Item2;
                    Email = InitialUserName;
                }

                if (string.IsNullOrEmpty(BearerToken))
                {
                    DaldevelLoginCredentials credentials = authentication.Authenticate(InitialUserName);
                    if (credentials != null)
                    {
                        Email = credentials.UserName;
                        BearerToken = credentials.BearerToken;
                        RefreshToken = credentials.RefreshToken;
                    }
                    else
                    {
                        UserCanceled = true;
                    }
                }
            }

            if (string.IsNullOrEmpty(BearerToken))
            {
                return new RDMOLoginEntity { Result = UserCanceled ? RDMOLoginResult.Cancel : RDMOLoginResult.Error, UserCanceled = UserCanceled, Messages = new RDMOMessage[0] };
            }

            InfoDataEntity<RDMOLoginEntity> result = WebClient.Login(new RDMOLoginParameters());
            return result?.Data ?? new RDMOLoginEntity { Result = RDMOLoginResult.Error, Messages = new RDMOMessage[0] };
        }

        /// <summary>Keeps the session of a successful login: its refresh token signs the user in at the next login.</summary>
        public void PersistHeader(RDMOLoginEntity loginEntity)
        {
            UserCanceled = loginEntity != null && loginEntity.UserCanceled;
            LucidManager.AddRefreshToken(Email, RefreshToken);
        }

        public void Logout()
        {
            try
            {
                if (webClient != null && !string.IsNullOrEmpty(BearerToken))
                {
                    WebClient.Logout();
                }
            }
            catch (WebException ex)
            {
                LogManager.LogDebug(ex, false);
            }

            BearerToken = null;
            RefreshToken = null;
            Email = null;
        }

        public void ResetWebClient()
        {
            Logout();
            webClient = null;
        }

        public AccountInfoEntity GetAccountInfo()
        {
            return WebClient?.GetAccountInfo()?.Data;
        }

        public RDMOUserLicense[] GetUserLicenses()
        {
            return WebClient?.GetUserLicenses()?.Data ?? new RDMOUserLicense[0];
        }

        public BaseResultEntity SaveUserLicense(RDMOUserLicense userLicense)
        {
            return WebClient.SaveUserLicense(userLicense);
        }

        /// <summary>Sends an error report; false when the service did not take it.</summary>
        public bool SendErrorMessage(string companyName, string email, string details, string message, string content)
        {
            try
            {
                var result = WebClient?.SendErrorMessage(new { companyName, email, details, message, content });
                return result != null && result.Result == SaveResult.Success;
            }
            catch (WebException ex)
            {
                LogManager.LogDebug(ex, false);
                return false;
            }
        }

        public void SendSupportMessage(string companyName, string email, string subject, string message, string sendMessage, string information, List<RDMOEmailAttachment> attachments)
        {
            WebClient.SendSupportMessage(new { companyName, email, subject, message, sendMessage, information, attachments });
        }

        public string[] GetBackupDataSources()
        {
            return WebClient?.GetBackupDataSources()?.Data ?? new string[0];
        }

        public RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
        {
            return WebClient?.GetBackupHistory(dataSourceName)?.Data ?? new RDMOBackupHistory[0];
        }

        public RDMOSaveBackupResult SaveBackupHistory(RDMOSaveBackupInfo info, byte[] data)
        {
            return ToBackupResult(WebClient.SaveBackupHistory(info, data));
        }

        public RDMOSaveBackupResult SaveBackupHistoryNote(string dataSourceName, int historyId, string note)
        {
            return ToBackupResult(WebClient.UpdateBackupHistory(dataSourceName, historyId, new { note }));
        }

        public RDMOSaveBackupResult StarBackupHistory(string dataSourceName, int historyId, bool star)
        {
            return ToBackupResult(WebClient.UpdateBackupHistory(dataSourceName, historyId, new { star }));
        }

        public byte[] RestoreBackupHistory(string dataSourceName, int historyId)
        {
            return WebClient?.GetBackupHistoryData(dataSourceName, historyId)?.Data;
        }

        public BaseResultEntity DeleteBackup(string dataSourceName)
        {
            return WebClient.DeleteBackup(dataSourceName);
        }

        public BaseResultEntity DeleteBackupHistory(string dataSourceName, int historyId)
        {
            return WebClient.DeleteBackupHistory(dataSourceName, historyId);
        }

        public RDMOCustomInstaller[] GetCustomInstallers()
        {
            return new RDMOCustomInstaller[0];
        }

        public RDMOCustomInstallerTemplate[] GetCustomInstallerTemplates()
        {
            return new RDMOCustomInstallerTemplate[0];
        }

        public BaseResultEntity AddCustomInstaller(RDMOCustomInstaller customInstaller, byte[] data)
        {
            return Failure();
        }

        public BaseResultEntity DeleteCustomInstaller(string customInstallerID)
        {
            return Failure();
        }

        public RDMODriveDataSourceInfo[] GetDriveDataSources()
        {
            return WebClient?.GetDriveDataSources()?.Data ?? new RDMODriveDataSourceInfo[0];
        }

        public string GetDriveConnectionsFileUrl(string fileName)
        {
            return WebClient?.GetDriveConnectionsFileUrl(fileName)?.Data;
        }

        private static BaseResultEntity Failure()
        {
            return new BaseResultEntity { Result = SaveResult.Error, ErrorMessage = "The online account service keeps no custom installer." };
        }

        private static RDMOSaveBackupResult ToBackupResult(BaseResultEntity result)
        {
            switch (result?.Result)
            {
                case SaveResult.Success:
                    return RDMOSaveBackupResult.Success;
                case SaveResult.LicenseExpired:
                    return RDMOSaveBackupResult.Expired;
                case SaveResult.Forbidden:
                case SaveResult.AccessDenied:
                    return RDMOSaveBackupResult.AccessDenied;
                default:
                    return RDMOSaveBackupResult.Error;
            }
        }

        /// <summary>Asked by the web client when the cloud refuses the access token: a new one from the refresh token.</summary>
        private string RefreshBearerToken()
        {
            if (string.IsNullOrEmpty(RefreshToken) || authenticationContext == null)
            {
                return null;
            }

            var tokens = new WebAuthentication(authenticationContext).RefreshToken(RefreshToken);
            if (string.IsNullOrEmpty(tokens.Item2))
            {
                return null;
            }

            RefreshToken = tokens.Item1;
            BearerToken = tokens.Item2;
            LucidManager.AddRefreshToken(Email, RefreshToken);
            return BearerToken;
        }
    }
}
