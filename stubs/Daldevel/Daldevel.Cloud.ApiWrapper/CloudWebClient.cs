// Stand-in for the maker's cloud API client library (Daldevel.Cloud.ApiWrapper, not available): a plain client of
// the cloud REST API, sending JSON over HTTP(S) to the server address it is given, with the bearer token of the login.
using System;
using System.IO;
using System.Net;
using System.Text;
using Daldevel.Cloud.ApiWrapper.Models;
using Daldevel.IdentityModel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Newtonsoft.Json;

namespace Daldevel.Cloud.ApiWrapper
{
    /// <summary>
    /// Client of the cloud REST API: each call sends a request under the base address and reads the JSON answer.
    /// When the server refuses the token, <see cref="OnRefreshToken"/> is asked for a new one and the call is sent again.
    /// </summary>
    public class CloudWebClient
    {
        private const string JsonContentType = "application/json";

        private readonly string baseAddress;

        public CloudWebClient(string baseAddress, DaldevelAuthenticationContext authenticationContext)
        {
            if (string.IsNullOrEmpty(baseAddress))
                throw new ArgumentNullException(nameof(baseAddress));

            this.baseAddress = baseAddress.EndsWith("/") ? baseAddress : baseAddress + "/";
            AuthenticationContext = authenticationContext;
            DaldevelLoginCredentials = new DaldevelLoginCredentials(null, null, null, null, authenticationContext);
            Timeout = 100000;
        }

        /// <summary>Asked for a new bearer token when the server refuses the current one.</summary>
        public event Func<string> OnRefreshToken;

        public DaldevelAuthenticationContext AuthenticationContext { get; private set; }

        public DaldevelLoginCredentials DaldevelLoginCredentials { get; set; }

        /// <summary>Set when the user cancelled the prompt that was to give a new token.</summary>
        public bool UserCanceled { get; set; }

        /// <summary>Time out of a request, in milliseconds.</summary>
        public int Timeout { get; set; }

        public InfoDataEntity<RDMOLoginEntity> Login(RDMOLoginParameters parameters)
        {
            return Send<InfoDataEntity<RDMOLoginEntity>>("POST", "account/login", parameters);
        }

        public void Logout()
        {
            Send<SaveInfoEntity>("POST", "account/logout", null);
        }

        public InfoDataEntity<RDMOApplyLicenseResult> ApplyLicense(string key)
        {
            return Send<InfoDataEntity<RDMOApplyLicenseResult>>("POST", "account/license", new { key });
        }

        public InfoDataEntity<AccountInfoEntity> GetAccountInfo()
        {
            return Send<InfoDataEntity<AccountInfoEntity>>("GET", "account/info", null);
        }

        public InfoMultipleDataEntity<RDMOUserLicense> GetUserLicenses()
        {
            return Send<InfoMultipleDataEntity<RDMOUserLicense>>("GET", "account/licenses", null);
        }

        public SaveInfoEntity SaveUserLicense(RDMOUserLicense userLicense)
        {
            return Send<SaveInfoEntity>("POST", "account/licenses", userLicense);
        }

        public SaveInfoEntity SendErrorMessage(object message)
        {
            return Send<SaveInfoEntity>("POST", "support/error", message);
        }

        public SaveInfoEntity SendSupportMessage(object message)
        {
            return Send<SaveInfoEntity>("POST", "support/message", message);
        }

        public InfoMultipleDataEntity<string> GetBackupDataSources()
        {
            return Send<InfoMultipleDataEntity<string>>("GET", "backups", null);
        }

        public InfoMultipleDataEntity<RDMOBackupHistory> GetBackupHistory(string dataSourceName)
        {
            return Send<InfoMultipleDataEntity<RDMOBackupHistory>>("GET", Route("backups/{0}", dataSourceName), null);
        }

        public SaveInfoEntity SaveBackupHistory(RDMOSaveBackupInfo info, byte[] data)
        {
            return Send<SaveInfoEntity>("POST", Route("backups/{0}", info.DataSourceName), new { info, data });
        }

        public SaveInfoEntity UpdateBackupHistory(string dataSourceName, int historyId, object changes)
        {
            return Send<SaveInfoEntity>("PUT", Route("backups/{0}/{1}", dataSourceName, historyId), changes);
        }

        public InfoDataEntity<byte[]> GetBackupHistoryData(string dataSourceName, int historyId)
        {
            return Send<InfoDataEntity<byte[]>>("GET", Route("backups/{0}/{1}", dataSourceName, historyId), null);
        }

        public SaveInfoEntity DeleteBackup(string dataSourceName)
        {
            return Send<SaveInfoEntity>("DELETE", Route("backups/{0}", dataSourceName), null);
        }

        public SaveInfoEntity DeleteBackupHistory(string dataSourceName, int historyId)
        {
            return Send<SaveInfoEntity>("DELETE", Route("backups/{0}/{1}", dataSourceName, historyId), null);
        }

        public InfoMultipleDataEntity<RDMODriveDataSourceInfo> GetDriveDataSources()
        {
            return Send<InfoMultipleDataEntity<RDMODriveDataSourceInfo>>("GET", "drive/datasources", null);
        }

        public InfoDataEntity<string> GetDriveConnectionsFileUrl(string fileName)
        {
            return Send<InfoDataEntity<string>>("GET", Route("drive/url?fileName={0}", fileName), null);
        }

        public InfoMultipleDataEntity<RDMODataSourceInfo> GetDataSources(string userName, string filter)
        {
            return Send<InfoMultipleDataEntity<RDMODataSourceInfo>>("GET", Route("datasources?userName={0}&filter={1}", userName, filter), null);
        }

        public InfoDataEntity<DataSourceInfoEntity> GetDataSourceInfo()
        {
            return Send<InfoDataEntity<DataSourceInfoEntity>>("GET", "datasource/info", null);
        }

        public InfoDataEntity<RDMODataSourceDetailInfo> GetDataSourceDetailInfo()
        {
            return Send<InfoDataEntity<RDMODataSourceDetailInfo>>("GET", "datasource/detailinfo", null);
        }

        public SaveInfoEntity SaveDataSourceSettings(DataSourceSettingsEntity dataSourceSettings)
        {
            return Send<SaveInfoEntity>("POST", "datasource/settings", dataSourceSettings);
        }

        public SaveInfoEntity ChangeSecurityProvider(ConnectionInfoEntity[] connections, DataSourceSettingsEntity dataSourceSettings)
        {
            return Send<SaveInfoEntity>("POST", "datasource/securityprovider", new { connections, dataSourceSettings });
        }

        public InfoDataEntity<bool> IsMaximumUserReached()
        {
            return Send<InfoDataEntity<bool>>("GET", "datasource/maximumuserreached", null);
        }

        public InfoDataEntity<ConnectionInfosEntity> GetConnectionsEx(byte[] version)
        {
            return Send<InfoDataEntity<ConnectionInfosEntity>>("POST", "connections/ex", new { version });
        }

        public InfoDataEntity<RDMODataSourceSettings> GetDataSourceSettingsAndConnectionsEx(byte[] version)
        {
            return Send<InfoDataEntity<RDMODataSourceSettings>>("POST", "datasource/settingsandconnections", new { version });
        }

        public InfoDataEntity<CacheValues> GetConnectionCacheIDAndVersion(string dataSourceID)
        {
            return Send<InfoDataEntity<CacheValues>>("GET", Route("connections/cache?dataSourceID={0}", dataSourceID), null);
        }

        public InfoDataEntity<byte[]> GetMaxSessionVersion(string dataSourceID)
        {
            return Send<InfoDataEntity<byte[]>>("GET", Route("connections/maxversion?dataSourceID={0}", dataSourceID), null);
        }

        public SaveInfoEntity SaveConnection(ConnectionInfoEntity connection)
        {
            return Send<SaveInfoEntity>("POST", "connection", connection);
        }

        public SaveInfoEntity DeleteConnection(string connectionID)
        {
            return Send<SaveInfoEntity>("DELETE", Route("connection/{0}", connectionID), null);
        }

        public SaveInfoEntity SaveConnectionOverride(ConnectionOverrideInfoEntity connectionOverride)
        {
            return Send<SaveInfoEntity>("POST", "connection/override", connectionOverride);
        }

        public InfoDataEntity<string> GetConnectionOverridesHash()
        {
            return Send<InfoDataEntity<string>>("GET", "connection/overrides/hash", null);
        }

        public InfoMultipleDataEntity<AttachmentItem> GetAttachments(string connectionID)
        {
            return Send<InfoMultipleDataEntity<AttachmentItem>>("GET", Route("attachments/{0}", connectionID), null);
        }

        public InfoMultipleDataEntity<AttachmentItem> GetPrivateAttachments(string connectionID, PrivateAttachmentType privateAttachmentType)
        {
            return Send<InfoMultipleDataEntity<AttachmentItem>>("GET", Route("attachments/{0}/private/{1}", connectionID, privateAttachmentType), null);
        }

        public InfoDataEntity<string> GetEmbeddedAttachment(string connectionID, string privateAttachmentType)
        {
            return Send<InfoDataEntity<string>>("GET", Route("attachments/{0}/embedded/{1}", connectionID, privateAttachmentType), null);
        }

        public InfoDataEntity<byte[]> GetAttachmentDocument(string connectionID, string attachmentID)
        {
            return Send<InfoDataEntity<byte[]>>("GET", Route("attachments/{0}/{1}/document", connectionID, attachmentID), null);
        }

        public SaveInfoEntity SaveAttachment(AttachmentItem attachment)
        {
            return Send<SaveInfoEntity>("POST", "attachment", attachment);
        }

        public SaveInfoEntity SaveAttachmentDocument(string connectionID, string attachmentID, byte[] data)
        {
            return Send<SaveInfoEntity>("POST", Route("attachments/{0}/{1}/document", connectionID, attachmentID), data);
        }

        public SaveInfoEntity DeleteAttachment(AttachmentItem attachment)
        {
            return Send<SaveInfoEntity>("POST", "attachment/delete", attachment);
        }

        public InfoDataEntity<UserEntity> GetUser(Guid userID)
        {
            return Send<InfoDataEntity<UserEntity>>("GET", Route("user/{0}", userID), null);
        }

        public InfoMultipleDataEntity<PasswordHub> GetHubs()
        {
            return Send<InfoMultipleDataEntity<PasswordHub>>("GET", "hubs", null);
        }

        public InfoMultipleDataEntity<UserEntity> GetUsers()
        {
            return Send<InfoMultipleDataEntity<UserEntity>>("GET", "users", null);
        }

        public SaveInfoEntity SaveUser(UserEntity user)
        {
            return Send<SaveInfoEntity>("POST", "user", user);
        }

        public SaveInfoEntity DeleteUserInfo(Guid userID)
        {
            return Send<SaveInfoEntity>("DELETE", Route("user/{0}", userID), null);
        }

        public SaveInfoEntity SaveUserSettings(string settings)
        {
            return Send<SaveInfoEntity>("POST", "user/settings", new { settings });
        }

        public InfoMultipleDataEntity<Guid> GetUserGroupInfos(Guid userInfoID)
        {
            return Send<InfoMultipleDataEntity<Guid>>("GET", Route("user/{0}/groupinfos", userInfoID), null);
        }

        public InfoMultipleDataEntity<GroupInfoEntity> GetGroupInfos()
        {
            return Send<InfoMultipleDataEntity<GroupInfoEntity>>("GET", "groupinfos", null);
        }

        public InfoMultipleDataEntity<GroupInfoEntity> GetGroupInfosByUserInfoId(Guid userInfoID)
        {
            return Send<InfoMultipleDataEntity<GroupInfoEntity>>("GET", Route("groupinfos/user/{0}", userInfoID), null);
        }

        public SaveInfoEntity SaveGroupInfo(string originalName, object groupInfo)
        {
            return Send<SaveInfoEntity>("POST", "groupinfo", new { originalName, groupInfo });
        }

        public SaveInfoEntity DeleteGroupInfo(Guid groupInfoID)
        {
            return Send<SaveInfoEntity>("DELETE", Route("groupinfo/{0}", groupInfoID), null);
        }

        public SaveInfoEntity AddLogEntry(LogEntryEntity logEntry)
        {
            return Send<SaveInfoEntity>("POST", "log", logEntry);
        }

        public SaveInfoEntity UpdateLogEntry3(LogEntryEntity logEntry)
        {
            return Send<SaveInfoEntity>("PUT", "log", logEntry);
        }

        public SaveInfoEntity UpdateLogEntry4(Guid logEntryID, DateTime endDateTime, string closePrompt)
        {
            return Send<SaveInfoEntity>("PUT", Route("log/{0}/end", logEntryID), new { endDateTime, closePrompt });
        }

        public InfoDataEntity<InfoDataEntity<string>> GetLogEntries(LogFilterEntity filter)
        {
            return Send<InfoDataEntity<InfoDataEntity<string>>>("POST", "logs", filter);
        }

        public InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedConnections()
        {
            return Send<InfoMultipleDataEntity<ConnectionLogEntity>>("GET", "logs/opened", null);
        }

        public InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedConnectionInfo(Guid connectionID)
        {
            return Send<InfoMultipleDataEntity<ConnectionLogEntity>>("GET", Route("logs/opened/{0}", connectionID), null);
        }

        public InfoMultipleDataEntity<string> GetGroupNames()
        {
            return Send<InfoMultipleDataEntity<string>>("GET", "logs/groupnames", null);
        }

        public InfoMultipleDataEntity<string> GetMachineNames()
        {
            return Send<InfoMultipleDataEntity<string>>("GET", "logs/machinenames", null);
        }

        public InfoMultipleDataEntity<string> GetUserNames()
        {
            return Send<InfoMultipleDataEntity<string>>("GET", "logs/usernames", null);
        }

        public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistory(Guid connectionID)
        {
            return Send<InfoMultipleDataEntity<ConnectionHistoryEntity>>("GET", Route("history/{0}", connectionID), null);
        }

        public InfoDataEntity<string> GetHistoryData(Guid connectionID, int historyID)
        {
            return Send<InfoDataEntity<string>>("GET", Route("history/{0}/{1}", connectionID, historyID), null);
        }

        public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistoryDeleted()
        {
            return Send<InfoMultipleDataEntity<ConnectionHistoryEntity>>("GET", "history/deleted", null);
        }

        public SaveInfoEntity DeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
        {
            return Send<SaveInfoEntity>("POST", "history/delete", new { connectionID, historyID, date });
        }

        public SaveInfoEntity TruncateHistory(DateTime date)
        {
            return Send<SaveInfoEntity>("POST", "history/truncate", new { date });
        }

        /// <summary>Sets the headers of a request: JSON content and the bearer token of the login.</summary>
        protected virtual void SetRequestHeaders(HttpWebRequest webRequest)
        {
            webRequest.Accept = JsonContentType;
            webRequest.ContentType = JsonContentType;
            webRequest.Timeout = Timeout;

            string token = DaldevelLoginCredentials == null ? null : DaldevelLoginCredentials.BearerToken;
            if (!string.IsNullOrEmpty(token))
                webRequest.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
        }

        private static string Route(string format, params object[] values)
        {
            var escaped = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
                escaped[i] = Uri.EscapeDataString(Convert.ToString(values[i]) ?? string.Empty);

            return string.Format(format, escaped);
        }

        private T Send<T>(string method, string route, object body) where T : BaseResultEntity, new()
        {
            try
            {
                return SendOnce<T>(method, route, body);
            }
            catch (WebException exception)
            {
                var response = exception.Response as HttpWebResponse;
                if (response == null || response.StatusCode != HttpStatusCode.Unauthorized || !RefreshToken())
                    throw;

                return SendOnce<T>(method, route, body);
            }
        }

        private bool RefreshToken()
        {
            Func<string> refresh = OnRefreshToken;
            string token = refresh == null ? null : refresh();
            if (string.IsNullOrEmpty(token))
            {
                UserCanceled = true;
                return false;
            }

            if (DaldevelLoginCredentials != null)
                DaldevelLoginCredentials.BearerToken = token;

            return true;
        }

        private T SendOnce<T>(string method, string route, object body) where T : BaseResultEntity, new()
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(baseAddress), route));
            request.Method = method;
            SetRequestHeaders(request);

            if (body != null)
            {
                byte[] content = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
                request.ContentLength = content.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(content, 0, content.Length);
                }
            }
            else if (method != "GET")
            {
                request.ContentLength = 0;
            }

            using (var response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                string text = stream == null ? null : new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                if (string.IsNullOrWhiteSpace(text))
                    return new T { Result = SaveResult.Success };

                return JsonConvert.DeserializeObject<T>(text);
            }
        }
    }
}
