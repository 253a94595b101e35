/*
 * Groups assorted endpoints: password hubs, a key-value lookup, password strength scoring, and
 * data source settings with their permissions and history. This part also declares the class as a
 * RestClient subclass, and every method here delegates to its request helpers. A password is
 * session-encrypted before it is sent for scoring.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models;
using Daldevel.Server.ApiWrapper.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient : RestClient
	{
		public InfoMultipleDataEntity<Contract.Response.PasswordHub.PasswordHub> GetHubs()
		{
			return this.GetInfoMultipleDataRequest<Contract.Response.PasswordHub.PasswordHub>("/password-hubs");
		}

		public InfoDataEntity<string> GetKeyValue(string keyName)
		{
			// The key name is URL-encoded so that slashes or spaces stay within one path segment.
			// For example, "a b" becomes "/key-value/a+b".
			return this.GetInfoDataRequest<string>("/key-value/" + System.Net.WebUtility.UrlEncode(keyName));
		}

		public InfoDataEntity<PasswordQualityEstimator> GetPasswordStrength(string password)
		{
			// Encrypts the password with the session before posting, so the request body carries
			// only the encrypted form.
			string encryptedPassword = SessionEncrypt(password);
			return this.PostRequest<string, InfoDataEntity<PasswordQualityEstimator>>("/password-strength", encryptedPassword);
		}

		public DeleteInfoEntity DeleteDataSourceSettingHistory(int historyId)
		{
			return DeleteRequest($"/data-source-settings/history/{historyId}");
		}

		public InfoDataEntity<DataSourceSettingsEntity> GetData(DataOptionsEntity options)
		{
			// Sends the options as the body and returns the matching settings entity.
			// SaveDataSourceSettings writes to the same "/entity" route.
			return GetInfoDataFromBodyRequest<DataOptionsEntity, DataSourceSettingsEntity>("/data-source-settings/entity", options);
		}

		public InfoDataEntity<DataSourcePermissionModel> GetDataSourcePermissions()
		{
			return this.GetInfoDataRequest<DataSourcePermissionModel>("/data-source-settings/permissions");
		}

		public InfoMultipleDataEntity<DataSourceSettingHistoryEntity> GetDataSourceSettingHistories()
		{
			return this.GetInfoMultipleDataRequest<DataSourceSettingHistoryEntity>("/data-source-settings/history");
		}

		public InfoDataEntity<string> GetDataSourceSettingHistoryData(int historyId)
		{
			return this.GetInfoDataRequest<string>($"/data-source-settings/history/{historyId}");
		}

		public InfoDataEntity<DataSourceSettings> GetDataSourceSettings(bool completeInfo)
		{
			// true appends "?completeInfo=true", and false sends the bare route with no query.
			return this.GetInfoDataRequest<DataSourceSettings>("/data-source-settings" + (completeInfo ? "?completeInfo=true" : string.Empty));
		}

		public SaveInfoEntity SaveDataSourcePermissions(DataSourcePermissionModel permissions)
		{
			return this.PutRequest<DataSourcePermissionModel>("/data-source-settings/permissions", permissions);
		}

		/// <summary>
		/// A second name that forwards the call unchanged to SaveDataSourcePermissions.
		/// </summary>
		public SaveInfoEntity SavePermissions(DataSourcePermissionModel permissions) => this.SaveDataSourcePermissions(permissions);

		public SaveInfoEntity SaveDataSourceSettings(DataSourceSettingsEntity dataSourceSettings)
		{
			return this.PutRequest<DataSourceSettingsEntity>("/data-source-settings/entity", dataSourceSettings);
		}
	}
}
