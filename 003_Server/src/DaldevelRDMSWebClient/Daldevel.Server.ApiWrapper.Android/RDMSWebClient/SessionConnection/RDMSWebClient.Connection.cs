/*
 * Covers the entry lifecycle on the server: saving and deleting entries, check-in and check-out,
 * edit locks, tracking of open sessions, history and deleted-entry history, name and cache-version
 * lookups, and credential details. Most methods format an id into a route and return the helper's
 * result unchanged. A few build JSON bodies by hand. Credential details and server time are
 * session-decrypted here on the client.
 */
using System;
using System.Net;
using Newtonsoft.Json.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models;
using Daldevel.RemoteDesktopManager.Business.Models.DPS;
using Daldevel.RemoteDesktopManager.Business.Results;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public SaveInfoEntity CheckIn(Guid connectionID)
		{
			return PutRequest(string.Format("/connection/checkin/{0}", connectionID));
		}

		public SaveInfoEntity CheckOut(Guid connectionID, string comment, DateTime? expirationDate)
		{
			// Posts the id, the comment and the optional expiration as one body; a null comment or
			// expiration is sent as null.
			return this.PostRequest<CheckOutParameters>("/connection/checkout", new CheckOutParameters { ConnectionID = connectionID, Comment = comment, ExpirationDate = expirationDate });
		}

		/// <summary>
		/// Takes the id as a string and formats it into the path as given, unlike the Guid-typed
		/// methods around it.
		/// </summary>
		public DeleteInfoEntity DeleteConnection(string connectionID)
		{
			return DeleteRequest(string.Format("/connection/delete/{0}", connectionID));
		}

		public SaveInfoEntity DeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
		{
			// Each nullable argument is added even when null, so the body always carries all three
			// keys. For example, passing only a date gives
			// {"ConnectionID":null,"HistoryID":null,"ModifiedDate":...}.
			JObject requestObj = new JObject();
			requestObj.Add("ConnectionID", connectionID);
			requestObj.Add("HistoryID", historyID);
			requestObj.Add("ModifiedDate", date);

			return PostRequest<JObject>("connection/history/delete", requestObj);
		}

		public SaveInfoEntity EntriesDeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
		{
			// Same body shape as DeleteHistory, sent to the deleted-entries route instead.
			JObject requestObj = new JObject();
			requestObj.Add("ConnectionID", connectionID);
			requestObj.Add("HistoryID", historyID);
			requestObj.Add("ModifiedDate", date);

			return PostRequest<JObject>("connection/deleted-entries/delete", requestObj);
		}

		public InfoMultipleDataEntity<ConnectionStateInformation> GetAllConnectionStates()
		{
			return GetInfoMultipleDataRequest<ConnectionStateInformation>("/connection/states");
		}

		/// <summary>
		/// Returns the same detail type as GetLockEdit, but read from the check-out route.
		/// </summary>
		public InfoDataEntity<ConnectionStateInformationDetail> GetCheckOut(Guid connectionID)
		{
			return GetInfoDataRequest<ConnectionStateInformationDetail>(string.Format("/connection/getcheckout/{0}", connectionID));
		}

		public InfoDataEntity<CacheValues> GetConnectionCacheIDAndVersion(string dataSourceID)
		{
			return GetInfoDataRequest<CacheValues>(string.Format("/connection/cacheidandversion/{0}", dataSourceID));
		}

		public InfoMultipleDataEntity<ConnectionInfoEntity> GetConnectionsWithMultiVaultFilter(Guid[] repositoryIDs, MultiVaultSearchItemParameters searchParameters)
		{
			// Wraps the repository ids and search parameters together in one SearchMultiVaultInfo
			// body.
			return this.GetInfoMultipleFromBodyDataRequest<SearchMultiVaultInfo, ConnectionInfoEntity>("/connection/multivault", new SearchMultiVaultInfo() { RepositoryIDs = repositoryIDs, SearchParameters = searchParameters });
		}

		public InfoMultipleDataEntity<RemoteDesktopManager.ConnectionType> GetConnectionTypes(Guid[] repositories)
		{
			// Reuses SearchMultiVaultInfo with only RepositoryIDs set; SearchParameters keeps its
			// default value.
			return this.GetInfoMultipleFromBodyDataRequest<SearchMultiVaultInfo, RemoteDesktopManager.ConnectionType>("/connection/connectiontypes", new SearchMultiVaultInfo() { RepositoryIDs = repositories }); ;
		}

		public InfoDataEntity<byte[]> GetCredentialEntryDetails(Guid entryId)
		{
			byte[] encryptedResult;

			try
			{
				encryptedResult = this.GetRawData(string.Format("connection/{0}/credential-details", entryId));
			}
			catch (WebException exception)
			{
				HttpWebResponse response = exception.Response as HttpWebResponse;

				// A WebException that carries 204 No Content returns null rather than an entity,
				// so callers must check for null. All other errors are rethrown.
				if (response != null && response.StatusCode == HttpStatusCode.NoContent)
				{
					return null;
				}

				throw;
			}

			// Decrypts the raw bytes with the session before wrapping them.
			return new InfoDataEntity<byte[]>(this.SessionDecrypt(encryptedResult));
		}

		public InfoDataEntity<EntrySummary> GetCredentialTree(Guid repositoryId)
		{
			return this.GetInfoDataRequest<EntrySummary>(string.Format("connection/{0}/credentials-tree", repositoryId));
		}

		public InfoDataEntity<DataSourceInfoEntity> GetDataSourceInfo()
		{
			return GetInfoDataRequest<DataSourceInfoEntity>("/connection/datasourceinfo");
		}

		public InfoMultipleDataEntity<string> GetGroupNames()
		{
			return this.GetInfoMultipleDataRequest<string>("/connection/groupnames");
		}

		public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistory(Guid connectionID)
		{
			return GetInfoMultipleDataRequest<ConnectionHistoryEntity>(string.Format("/connection/history/{0}", connectionID));
		}

		public InfoDataEntity<string> GetHistoryData(Guid connectionID, int historyID)
		{
			return this.GetInfoDataRequest<string>(string.Format("connection/history/data/{0}/{1}", connectionID, historyID));
		}

		public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistoryDeleted()
		{
			return GetInfoMultipleDataRequest<ConnectionHistoryEntity>("connection/historydeleted");
		}

		public InfoDataEntity<ConnectionStateInformationDetail> GetLockEdit(Guid connectionID)
		{
			return GetInfoDataRequest<ConnectionStateInformationDetail>(string.Format("/connection/getlockedit/{0}", connectionID));
		}

		public InfoMultipleDataEntity<string> GetMachineNames()
		{
			return GetInfoMultipleDataRequest<string>("/connection/machinenames");
		}

		public InfoDataEntity<byte[]> GetMaxSessionVersion(string datasourceID)
		{
			// The version comes back as a byte array in Data, unlike the string cache id from
			// GetPersonnalConnectionCacheID.
			return GetInfoDataRequest<byte[]>(string.Format("/connection/maxsessionversion/{0}", datasourceID));
		}

		public InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedConnectionInfo(Guid connectionID)
		{
			return GetInfoMultipleDataRequest<ConnectionLogEntity>(string.Format("/connection/openedconnection/{0}", connectionID));
		}

		public InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedConnections()
		{
			// Lists all opened connections; GetOpenedConnectionInfo narrows the list to one
			// connection id.
			return this.GetInfoMultipleDataRequest<ConnectionLogEntity>("/connection/openedconnections");
		}

		public InfoDataEntity<string> GetPersonnalConnectionCacheID()
		{
			return GetInfoDataRequest<string>("/connection/personalconnectioncacheid");
		}

		public InfoDataEntity<string> GetPersonnalConnections()
		{
			return GetInfoDataRequest<string>("/connection/personnalconnections");
		}

		public InfoDataEntity<string> GetServerTime(Guid check)
		{
			var result = GetInfoDataRequest<string>(string.Format("/connection/server-time/{0}", check));
			// The server's Data is Base64 of session-encrypted bytes. It is decoded, decrypted and
			// re-encoded as Base64, so callers still get text, now encoding the decrypted bytes.
			// Data must be non-null Base64, or Convert throws.
			result.Data = Convert.ToBase64String(SessionDecrypt(Convert.FromBase64String(result.Data)));
			return result;
		}

		public InfoMultipleDataEntity<byte[]> GetServerVersions()
		{
			return this.GetInfoMultipleDataRequest<byte[]>("connection/versions");
		}

		public InfoMultipleDataEntity<string> GetUserNames()
		{
			return this.GetInfoMultipleDataRequest<string>("/connection/usernames");
		}

		public void KeepAlive()
		{
			// The returned entity is discarded, so the caller gets no result to inspect.
			GetInfoDataRequest<string>("/connection/keepalive");
		}

		public SaveInfoEntity LockEdit(Guid connectionID)
		{
			// Taking the edit lock uses a POST, while releasing it and marking an entry closed use
			// bodiless PUTs.
			return PostRequest(string.Format("/connection/lockedit/{0}", connectionID));
		}

		public SaveInfoEntity MarkAsClosed(Guid connectionID)
		{
			return PutRequest(string.Format("/connection/markasclosed/{0}", connectionID));
		}

		public SaveInfoEntity MarkAsClosedRunnings(Guid connectionID)
		{
			return PutRequest(string.Format("/connection/markasclosedrunnings/{0}", connectionID));
		}

		public SaveInfoEntity ReleaseLockEdit(Guid connectionID)
		{
			return PutRequest(string.Format("/connection/releaselockedit/{0}", connectionID));
		}

		public SaveInfoEntity SaveConnection(ConnectionInfoEntity connectionInfo)
		{
			return this.PutRequest<ConnectionInfoEntity>("/connection/save", connectionInfo);
		}

		public SaveInfoEntity SaveConnectionOverride(ConnectionOverrideInfoEntity connectionOverrideInfo)
		{
			try
			{
				// The current route is tried first. Any WebException, not only a missing route,
				// triggers the second attempt. That attempt formats the entity itself into the
				// path through its ToString, and an exception from it propagates.
				return this.PutRequest<ConnectionOverrideInfoEntity>("/connection/override/save", connectionOverrideInfo);
			}
			catch (WebException)
			{
				//This is because we are calling an older RDMS server with no route overloading.
				return this.PutRequest<ConnectionOverrideInfoEntity>(string.Format("/connection/override/save/{0}", connectionOverrideInfo), connectionOverrideInfo);
			}
		}

		public SaveInfoEntity SaveConnections(ConnectionInfoEntity[] connectionInfos)
		{
			return this.PutRequest<ConnectionInfoEntity[]>("/connection/connections/save", connectionInfos);
		}

		public SaveInfoEntity SavePersonnalConnections(string content)
		{
			return this.PutRequest<string>("/connection/personalconnections/save", content);
		}

		/// <summary>
		/// A second name that forwards unchanged to SavePersonnalConnections.
		/// </summary>
		public SaveInfoEntity SavePersonalConnections(string content) => this.SavePersonnalConnections(content);

		public SaveInfoEntity TruncateHistory(DateTime date)
		{
			// Only ModifiedDate is set; the cut-off date travels in a TruncateHistoryFilter body.
			var filter = new TruncateHistoryFilter
			{
				ModifiedDate = date
			};

			return this.PostRequest<TruncateHistoryFilter>("connection/history/truncate", filter);
		}
	}
}
