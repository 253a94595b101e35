/*
 * Maps handbook page operations for connections onto REST routes: creating, reading, listing,
 * searching, updating and deleting pages, plus page history and summaries. Ids are formatted into
 * the path and filters are URL-encoded. Page objects travel as bodies through the body-carrying
 * data helper and the PUT helper. Each method returns the helper's result entity unchanged.
 */
using System;
using System.Net;
using Newtonsoft.Json.Linq;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public InfoDataEntity<ConnectionHandbookPage> CreateConnectionHandbookPage(ConnectionHandbookPage connectionHandbookPage)
		{
			// Creation sends the page as the request body through the body-carrying data helper,
			// and the page comes back in Data.
			return GetInfoDataFromBodyRequest<ConnectionHandbookPage, ConnectionHandbookPage>("/handbook/pages", connectionHandbookPage);
		}

		public DeleteInfoEntity DeleteConnectionHandbookHistory(string historyID)
		{
			return DeleteRequest(string.Format("handbook/histories/{0}", historyID));
		}

		public DeleteInfoEntity DeleteConnectionHandbookPage(Guid pageID)
		{
			return DeleteRequest(string.Format("handbook/pages/{0}", pageID));
		}

		public InfoDataEntity<ConnectionHandbookPage> GetConnectionHandbookPage(Guid connectionID, Guid pageID)
		{
			return GetInfoDataRequest<ConnectionHandbookPage>(string.Format("/handbook/{0}/pages/{1}", connectionID, pageID));
		}

		public InfoMultipleDataEntity<ConnectionHandbookPage> GetConnectionHandbookPages(Guid connectionID)
		{
			return GetInfoMultipleDataRequest<ConnectionHandbookPage>(string.Format("handbook/{0}", connectionID));
		}

		public InfoMultipleDataEntity<ConnectionHandbookPageHistory> GetConnectionHandbookPagesHistory(Guid connectionID)
		{
			return GetInfoMultipleDataRequest<ConnectionHandbookPageHistory>(string.Format("/handbook/{0}/histories", connectionID));
		}

		public InfoMultipleDataEntity<ConnectionHandbookPageSummary> GetConnectionHandbookPagesSummary(Guid connectionID)
		{
			return this.GetInfoMultipleDataRequest<ConnectionHandbookPageSummary>(string.Format("/handbook/summary/{0}", connectionID));
		}

		public InfoMultipleDataEntity<ConnectionHandbookPage> GetHandbookPagesWithDataFilter(string filter)
		{
			// The filter becomes a path segment, and UrlEncode keeps it as one segment: "a/b c"
			// becomes "a%2Fb+c". An empty or null filter leaves a trailing "filter/".
			return GetInfoMultipleDataRequest<ConnectionHandbookPage>(string.Format("handbook/pages/filter/{0}", WebUtility.UrlEncode(filter)));
		}

		public InfoMultipleDataEntity<ConnectionHandbookPage> SearchHandbookPages(string filter)
		{
			string url = "handbook/pages";
			// For a null, empty or whitespace filter the request goes to plain "handbook/pages".
			// Otherwise "web server" gives "handbook/pages?filter=web+server".
			if (!string.IsNullOrWhiteSpace(filter))
			{
				url = url + "?filter=" + WebUtility.UrlEncode(filter);
			}
			return GetInfoMultipleDataRequest<ConnectionHandbookPage>(url);
		}

		public InfoDataEntity<ConnectionHandbookPage> UpdateConnectionHandbookPage(ConnectionHandbookPage connectionHandbookPage)
		{
			return this.PutRequest<ConnectionHandbookPage, InfoDataEntity<ConnectionHandbookPage>>("handbook/pages", connectionHandbookPage);
		}

		public BaseResultEntity UpdateConnectionHandbookPageSummaries(ConnectionHandbookPageSummary[] summaries)
		{
			// Sends all summaries in one PUT body to the batch route instead of one request per
			// summary.
			return this.PutRequest<ConnectionHandbookPageSummary[], InfoDataEntity<ConnectionHandbookPage>>("handbook/summary/batch", summaries);
		}
	}
}
