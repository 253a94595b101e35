using System.Collections.Generic;
using Daldevel.Cloud.ApiWrapper;
using Daldevel.Hub.Interoperability.Entities.Authentication;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// Client of the vendor cloud account (Remote Desktop Manager Online) over the cloud web client of its server
    /// (<see cref="ICloudDataSource.Server"/>). Plain stand-in: the vendor's account service cannot be reached from
    /// this build, so the login is refused and the account requests (licences, backups, installers, drive, support
    /// messages) fail cleanly; the tokens handed to it are kept and sent with the requests of its web client.
    /// </summary>
    public class RDMOWebApiClient : IRDMOClient
    {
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
                    webClient = new CloudWebClient(DataSource.Server, null);
                    webClient.OnRefreshToken += () => RefreshToken;
                }

                if (webClient != null && !string.IsNullOrEmpty(BearerToken))
                {
                    webClient.DaldevelLoginCredentials = new DaldevelLoginCredentials(Email ?? InitialUserName, BearerToken, RefreshToken, null, null);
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
            InitialUserName = userName ?? InitialUserName;
            return new RDMOLoginEntity { Result = RDMOLoginResult.Error, Messages = new RDMOMessage[0] };
        }

        public void PersistHeader(RDMOLoginEntity loginEntity)
        {
            UserCanceled = loginEntity != null && loginEntity.UserCanceled;
        }

        public void Logout()
        {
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
            return null;
        }

        public RDMOUserLicense[] GetUserLicenses()
        {
            return new RDMOUserLicense[0];
        }

        public BaseResultEntity SaveUserLicense(RDMOUserLicense userLicense)
        {
            return Failure();
        }

        public void SendErrorMessage(string companyName, string email, string details, string message, string content)
        {
        }

        public void SendSupportMessage(string companyName, string email, string subject, string message, string sendMessage, string information, List<RDMOEmailAttachment> attachments)
        {
        }

        public string[] GetBackupDataSources()
        {
            return new string[0];
        }

        public RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
        {
            return new RDMOBackupHistory[0];
        }

        public RDMOSaveBackupResult SaveBackupHistory(RDMOSaveBackupInfo info, byte[] data)
        {
            return RDMOSaveBackupResult.Error;
        }

        public RDMOSaveBackupResult SaveBackupHistoryNote(string dataSourceName, int historyId, string note)
        {
            return RDMOSaveBackupResult.Error;
        }

        public RDMOSaveBackupResult StarBackupHistory(string dataSourceName, int historyId, bool star)
        {
            return RDMOSaveBackupResult.Error;
        }

        public byte[] RestoreBackupHistory(string dataSourceName, int historyId)
        {
            return null;
        }

        public BaseResultEntity DeleteBackup(string dataSourceName)
        {
            return Failure();
        }

        public BaseResultEntity DeleteBackupHistory(string dataSourceName, int historyId)
        {
            return Failure();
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
            return new RDMODriveDataSourceInfo[0];
        }

        public string GetDriveConnectionsFileUrl(string fileName)
        {
            return null;
        }

        private static BaseResultEntity Failure()
        {
            return new BaseResultEntity { Result = SaveResult.Error, ErrorMessage = "The online account service is not available." };
        }
    }
}
