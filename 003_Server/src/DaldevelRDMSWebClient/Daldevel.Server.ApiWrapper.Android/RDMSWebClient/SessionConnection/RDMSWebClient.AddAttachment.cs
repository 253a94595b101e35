/*
 * Manages a connection's attachments: listing them, reading private and embedded ones, saving
 * metadata and deleting. Metadata and document bytes use separate calls. Document content is
 * session-encrypted before upload and session-decrypted after download.
 */
using System;
using System.Net;
using Newtonsoft.Json.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public DeleteInfoEntity DeleteAttachment(AttachmentItem attachmentItem)
		{
			// Only the item's ID is used; the rest of the attachment is ignored.
			return DeleteRequest(string.Format("/attachment/delete/{0}", attachmentItem.ID));
		}

		public InfoDataEntity<byte[]> DownloadAttachmentDocument(Guid attachmentID)
		{
			byte[] encryptedResult;

			try
			{
				encryptedResult = this.GetRawData(string.Format("/attachment/{0}/document", attachmentID));
			}
			catch (WebException exception)
			{
				// A 403 response becomes a NoRight result. Every other failure, including 404 or a
				// missing response, is rethrown.
				HttpWebResponse response = exception.Response as HttpWebResponse;

				if (response != null && response.StatusCode == HttpStatusCode.Forbidden)
				{
					return new InfoDataEntity<byte[]>(new SaveInfoEntity(RemoteDesktopManager.SaveResult.NoRight));
				}

				throw;
			}

			// Decrypts the downloaded bytes with the session before returning them in Data.
			return new InfoDataEntity<byte[]>(SessionDecrypt(encryptedResult));
		}

		/// <summary>
		/// The new modifier hides a base-class member with the same name.
		/// </summary>
		public new InfoMultipleDataEntity<AttachmentItem> GetAttachments(string connectionId)
		{
			return this.GetInfoMultipleDataRequest<AttachmentItem>(string.Format("/attachment/{0}", connectionId));
		}

		public InfoDataEntity<string> GetEmbeddedAttachment(string connectionID, string privateAttachmentType)
		{
			// Sends the connection id and private sub-type as a JSON object with these exact
			// property names. GetPrivateAttachments builds the same shape.
			var jParameters = new JObject();
			jParameters.Add("ConnectionID", connectionID);
			jParameters.Add("PrivateSubType", privateAttachmentType);

			return this.GetInfoDataFromBodyRequest<JObject, string>("/attachment/embedded", jParameters);
		}

		public InfoMultipleDataEntity<AttachmentItem> GetPrivateAttachments(string connectionID, string privateAttachmentType)
		{
			var jParameters = new JObject();
			jParameters.Add("ConnectionID", connectionID);
			jParameters.Add("PrivateSubType", privateAttachmentType);

			return this.GetInfoMultipleFromBodyDataRequest<JObject, AttachmentItem>("/attachment/private", jParameters);
		}

		public SaveInfoEntity SaveAttachment(AttachmentItem attachment)
		{
			return this.PostRequest<AttachmentItem>("/attachment/save", attachment);
		}

		public SaveInfoEntity UploadAttachmentDocument(Guid attachmentID, byte[] content)
		{
			byte[] encryptedContent = this.SessionEncrypt(content);
			// The encrypted bytes are posted as raw data rather than as a serialized object.
			return this.PostRawData<SaveInfoEntity>(string.Format("/attachment/{0}/document", attachmentID), encryptedContent, null);
		}
	}
}
