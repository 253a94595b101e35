/*
 * Downloads recording bytes, turning forbidden and not-found HTTP errors into result entities, and
 * uploads a recording after encrypting the login password it holds.
 */
using System.Net;
using Newtonsoft.Json.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Server.ApiWrapper.Models;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public InfoDataEntity<byte[]> DownloadRecording(System.Guid recordingId)
		{
			const string url = "/recordings/{0}";

			byte[] data;
			try
			{
				data = this.GetRawData(string.Format(url, recordingId));
			}
			catch (WebException exception)
			{
				// Only failures that carry an HTTP response are mapped: 403 becomes NoRight and
				// 404 becomes NotFound. Anything else, including errors with no response, is
				// rethrown with its stack intact.
				HttpWebResponse response = exception.Response as HttpWebResponse;

				if (response != null)
				{
					if (response.StatusCode == HttpStatusCode.Forbidden)
					{
						return new InfoDataEntity<byte[]>(new RemoteDesktopManager.Business.Entities.SaveInfoEntity(RemoteDesktopManager.SaveResult.NoRight));
					}

					if (response.StatusCode == HttpStatusCode.NotFound)
					{
						return new InfoDataEntity<byte[]>(new RemoteDesktopManager.Business.Entities.SaveInfoEntity(RemoteDesktopManager.SaveResult.NotFound));
					}
				}

				throw;
			}

			return new InfoDataEntity<byte[]>(data);
		}

		public SaveInfoEntity SaveRecording(SaveRecordingModel model)
		{
			// Rewrites the model's login parameters in place before posting. A non-empty password
			// is encrypted into SafePassword and Password is cleared, so the caller's object no
			// longer holds the plain text.
			this.EncryptPassword(model.LoginParameters.LoginParameters);
			return this.PostRequest<SaveRecordingModel>("recordings", model);
		}
	}
}
