/*
 * Serves connection attachments by forwarding each operation to the Client of the parent
 * RDMSConnectionDataSource. Listing methods copy the client's arrays into sortable binding lists.
 * Downloads, embedded-attachment loading and the plain metadata save show a wait indicator and
 * hide it in a finally block. Saving with file data first stamps the creator, UTC time, file name
 * and size, then uploads the bytes, then saves the metadata, and reports a failed save as a
 * warning or an error.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class RDMSAttachmentSubDataSource : AttachmentSubDataSource
    {
        public override bool IsPrivateAttachmentSupported => true;

        public override bool IsSupported => true;

        /// <summary>
        /// Cast with as, so it is null when the parent is another data source type, and each member
        /// below then fails when it reaches Client.
        /// </summary>
        protected RDMSConnectionDataSource DataSource => this.Parent as RDMSConnectionDataSource;

        public override void DeleteAttachment(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null)
                return;

            this.DataSource.Client.DeleteAttachment(attachmentItem);
        }

        public override void DeleteAttachments(Connection connection, object transaction)
        {
        }

        public override SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
        {
            // A null connection yields null, but a null array from the client yields an empty list
            // below, so callers must handle both.
            if (connection == null)
                return null;

            var attachmentsArray = this.DataSource.Client.GetAttachments(connection.ID.ToString());
            var result = new SortableBindingList<AttachmentItem>();

            if (attachmentsArray == null)
                return result;

            foreach (var attachment in attachmentsArray)
            {
                result.Add(attachment);
            }

            return result;
        }

        public override byte[] GetDocument(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null)
                return null;

            // The finally block hides the indicator even when the download throws, so it never
            // stays on screen.
            UIService.ShowWaitProgress(MsgResources.DownloadingDocument, true);
            try
            {
                return this.DataSource.Client.DownloadAttachmentDocument(attachmentItem.ID);
            }
            finally
            {
                UIService.HideWaitProgress();
            }
        }

        public override AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            if (string.IsNullOrEmpty(connectionID))
                return null;

            UIService.ShowWaitProgress(MsgResources.DownloadingDocument, true);
            try
            {
                // The client returns the attachment as a serialized string, which is deserialized
                // here into an AttachmentItem.
                return SerializationManager.LoadObjectFromString<AttachmentItem>(this.DataSource.Client.GetEmbeddedAttachment(connectionID, privateSubType), false);
            }
            finally
            {
                UIService.HideWaitProgress();
            }
        }

        public override SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType privateSubType)
        {
            if (connection == null)
                return null;

            var attachmentsArray = this.DataSource.Client.GetPrivateAttachments(connection.ID.ToString(), privateSubType);
            var result = new SortableBindingList<AttachmentItem>();

            if (attachmentsArray == null)
                return result;

            foreach (var attachment in attachmentsArray)
            {
                result.Add(attachment);
            }

            return result;
        }

        public override void SaveAttachment(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null)
                return;

            UIService.ShowWaitProgress(MsgResources.UploadingDocument);
            try
            {
                this.DataSource.Client.SaveAttachment(attachmentItem);
            }
            finally
            {
                UIService.HideWaitProgress();
            }
        }

        public override void SaveAttachment(AttachmentItem attachmentItem, string attachmentPath, byte[] data)
        {
            if (attachmentItem == null)
                return;

            // Creator and creation time are stamped here, overwriting any values already on the
            // item, and the time is in UTC.
            attachmentItem.CreatedBy = SecurityManager.CurrentWindowsUserName;
            attachmentItem.CreationDateTime = DateTime.UtcNow;

            // Only the file name part of the path is kept, so C:\docs\report.pdf is stored as
            // report.pdf, and Size is the byte count of data.
            attachmentItem.Filename = System.IO.Path.GetFileName(attachmentPath);
            attachmentItem.Size = data.Length;

            // The bytes are uploaded under the item's ID before the metadata is saved, and only
            // the metadata save result decides which message appears.
            this.DataSource.Client.UploadAttachmentDocument(attachmentItem.ID, data);
            var saveResult = this.DataSource.Client.SaveAttachment(attachmentItem);
            // The maximum-size result gets a warning, and any other non-success result gets an
            // error message with the result's string form appended.
            if (saveResult.Result == ResultEnum.ATTACHMENTMAXIMUMSIZE)
            {
                UIService.ShowWarningMessage(MsgResources.UnableToSaveTheDocumentMaximumAttachmentSizeReached);
            }
            else if (saveResult.Result != ResultEnum.SUCCESS)
                UIService.ShowErrorMessage(MsgResources.UnableToSaveTheDocumentErrorCode + (string)saveResult);
        }

        public override void UpdateAttachment(AttachmentItem attachmentItem, string attachmentPath)
        {
            // Calls the base class's two-argument SaveAttachment, not the three-argument overload
            // above.
            base.SaveAttachment(attachmentItem, attachmentPath);
        }
    }
}
