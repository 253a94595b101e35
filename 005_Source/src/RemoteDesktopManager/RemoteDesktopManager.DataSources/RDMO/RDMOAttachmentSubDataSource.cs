/*
 * Serves attachment operations for a connection data source by forwarding each call to the parent
 * RDMOConnectionDataSource's Client, with every remote call wrapped in the parent's
 * HandleWebException. List results are copied from returned arrays into SortableBindingList
 * instances. Downloads and the metadata-only save show a UI wait indicator that finally blocks
 * hide again, even when a call throws. Saving a file first stores its metadata, and the result
 * code of that save decides whether the bytes are sent next.
 */
#nullable disable

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class RDMOAttachmentSubDataSource : AttachmentSubDataSource
    {
        /// <summary>
        /// Excluded from XML serialization, so the value must be assigned at runtime; both support
        /// properties below depend on it.
        /// </summary>
        [XmlIgnore]
        public bool DataSourceAllowAttachments { get; set; }

        public override bool IsPrivateAttachmentSupported => DataSourceAllowAttachments;

        public override bool IsSupported => DataSourceAllowAttachments;

        /// <summary>
        /// Uses an "as" cast, so this is null when Parent is any other type, and every member that
        /// reads it then throws.
        /// </summary>
        protected RDMOConnectionDataSource DataSource => Parent as RDMOConnectionDataSource;

        public override void DeleteAttachment(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null)
            {
                return;
            }

            // The result returned by the client is discarded; only the wrapped call's side effect
            // matters here.
            DataSource.HandleWebException(() => { return DataSource.Client.DeleteAttachment(attachmentItem); });
        }

        /// <summary>
        /// Intentionally empty, so a call to it deletes nothing through this source.
        /// </summary>
        public override void DeleteAttachments(Connection connection, object transaction)
        {
        }

        public override SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
        {
            if (connection == null)
                return null;

            // The lambda maps a null response to a null array, so a missing response and missing
            // data both reach the null check below.
            AttachmentItem[] items = DataSource.HandleWebException(() =>
            {
                InfoMultipleDataEntity<AttachmentItem> attachments = DataSource.Client.GetAttachments(connection.ID.ToString());
                if (attachments == null)
                {
                    return null;
                }
                return attachments.Data;
            });

            if (items == null)
            {
                // Only this list method logs a failure; GetPrivateAttachments returns null
                // silently in the same case.
                LogManager.LogDebug($"{nameof(RDMOAttachmentSubDataSource)}.{nameof(GetAttachments)} : failed - attachments not found [connectionId:{connection.ID}]");
                return null;
            }

            SortableBindingList<AttachmentItem> list = new SortableBindingList<AttachmentItem>();
            foreach (AttachmentItem item in items)
            {
                list.Add(item);
            }
            return list;
        }

        public override byte[] GetDocument(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null)
            {
                return null;
            }

            // The second argument is false here, while SaveAttachment shows the indicator without
            // it.
            UIService.ShowWaitProgress(MsgResources.DownloadingDocument, false);
            try
            {
                return DataSource.HandleWebException(() =>
                {
                    var content = DataSource.Client.GetAttachmentDocument(attachmentItem.ConnectionID.ToString(), attachmentItem.ID.ToString());
                    if (content == null)
                    {
                        return null;
                    }
                    return content.Data;
                });
            }
            finally
            {
                // Runs after an early return or an exception too, so the wait indicator never
                // stays visible.
                UIService.HideWaitProgress();
            }
        }

        public override AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            AttachmentItem item = null;

            if (string.IsNullOrEmpty(connectionID))
            {
                return null;
            }

            UIService.ShowWaitProgress(MsgResources.DownloadingDocument, false);
            try
            {
                InfoDataEntity<string> infoDataEntity = DataSource.HandleWebException(() =>
                {
                    return DataSource.Client.GetEmbeddedAttachment(connectionID, AttachmentManager.ToPrivateAttachmentTypeString(privateSubType));
                });

                // A null response and a null or empty payload are treated alike and end in a null
                // return.
                string attachmentConfiguration = infoDataEntity == null ? null : infoDataEntity.Data;

                if (string.IsNullOrEmpty(attachmentConfiguration))
                {
                    return null;
                }

                // Removes the opening tag of the string-serialization wrapper, so the text left
                // over is the serialized AttachmentItem XML itself.
                attachmentConfiguration = attachmentConfiguration.Replace("<string xmlns=\"http://schemas.microsoft.com/2003/10/Serialization/\">", "");
                // Removes the closing wrapper tag. Both Replace calls remove every occurrence, not
                // only the outer pair.
                attachmentConfiguration = attachmentConfiguration.Replace("</string>", "");
                // The item stays null when deserialization yields nothing; an early return inside
                // this try still runs the finally block.
                item = SerializationManager.LoadObjectFromString<AttachmentItem>(attachmentConfiguration, false);
            }
            finally
            {
                UIService.HideWaitProgress();
            }

            return item;
        }

        public override SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType privateSubType)
        {
            if (connection == null)
            {
                return null;
            }

            AttachmentItem[] items = DataSource.HandleWebException(() =>
            {
                // Unlike GetEmbeddedAttachment, the subtype enum is passed to the client as is,
                // not converted to a string.
                InfoMultipleDataEntity<AttachmentItem> attachments = DataSource.Client.GetPrivateAttachments(connection.ID.ToString(), privateSubType);
                if (attachments == null)
                {
                    return null;
                }
                return attachments.Data;
            });

            if (items == null)
            {
                return null;
            }

            SortableBindingList<AttachmentItem> list = new SortableBindingList<AttachmentItem>();
            foreach (AttachmentItem item in items)
            {
                list.Add(item);
            }
            return list;
        }

        public override void SaveAttachment(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null)
            {
                return;
            }

            UIService.ShowWaitProgress(MsgResources.UploadingDocument);
            try
            {
                DataSource.HandleWebException(() => { return DataSource.Client.SaveAttachment(attachmentItem); });
            }
            finally
            {
                UIService.HideWaitProgress();
            }
        }

        public override void SaveAttachment(AttachmentItem attachmentItem, string attachmentPath, byte[] data)
        {
            if (attachmentItem == null)
            {
                return;
            }

            // Creator, timestamp, file name and size are stamped before the metadata save. Only
            // the name part of attachmentPath is kept, so "C:\docs\a.pdf" becomes "a.pdf".
            attachmentItem.CreatedBy = SecurityManager.CurrentWindowsUserName;
            attachmentItem.CreationDateTime = DateTime.UtcNow;
            attachmentItem.Filename = Path.GetFileName(attachmentPath);
            attachmentItem.Size = data.Length;
            // The metadata save must run first, because the document upload below uses
            // attachmentItem.ConnectionID and attachmentItem.ID.
            SaveInfoEntity saveInfo = DataSource.HandleWebException(() => { return DataSource.Client.SaveAttachment(attachmentItem); }); //Save only Attachment Metadata Informations
            // With result code 1 the bytes are uploaded as a second request; any other code skips
            // the upload.
            if ((int)saveInfo.Result == 1)
            {
                DataSource.HandleWebException(() => { return DataSource.Client.SaveAttachmentDocument(attachmentItem.ConnectionID.ToString(), attachmentItem.ID.ToString(), data); });
                return;
            }

            // Result code 2 leads to the maximum-size warning, and the metadata saved above is
            // left in place.
            if ((int)saveInfo.Result == 2)
            {
                UIService.ShowWarningMessage(MsgResources.UnableToSaveTheDocumentMaximumAttachmentSizeReached, false);
                return;
            }

            // Any other result code shows the generic error message, with the whole saveInfo
            // object passed as its argument.
            UIService.ShowErrorMessage(MsgResources.UnableToSaveTheDocumentErrorCode, saveInfo, false);
        }

        public override void UpdateAttachment(AttachmentItem attachmentItem, string attachmentPath)
        {
            // Calls the base class's two-argument SaveAttachment overload directly, not either
            // override in this class, so no metadata is stamped here.
            base.SaveAttachment(attachmentItem, attachmentPath);
        }
    }
}
