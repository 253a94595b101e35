using System;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Attachment part of a data source: the documents attached to the entries, the private attachments of the
    /// user and the embedded (private) attachments. Attachment content is stored encrypted.
    /// </summary>
    public class AttachmentSubDataSource : SubDataSource
    {
        [Flags]
        public enum AttachmentFlags
        {
            None = 0,
            Encrypted = 1
        }

        public virtual bool IsPrivateAttachmentSupported
        {
            get { return false; }
        }

        public virtual SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
        {
            return new SortableBindingList<AttachmentItem>();
        }

        public virtual SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType privateSubType)
        {
            return new SortableBindingList<AttachmentItem>();
        }

        public virtual AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            return null;
        }

        public virtual AttachmentItem GetLastPrivateAttachment(Connection connection, string privateSubType)
        {
            return null;
        }

        public virtual byte[] GetDocument(AttachmentItem attachmentItem)
        {
            return null;
        }

        public virtual void SaveAttachment(AttachmentItem attachmentItem)
        {
        }

        /// <summary>Saves the attachment with the content of the file at <paramref name="attachmentPath"/>.</summary>
        public void SaveAttachment(AttachmentItem attachmentItem, string attachmentPath)
        {
            byte[] data = string.IsNullOrEmpty(attachmentPath) ? null : System.IO.File.ReadAllBytes(attachmentPath);
            SaveAttachment(attachmentItem, attachmentPath, data);
        }

        public virtual void SaveAttachment(AttachmentItem attachmentItem, string attachmentPath, byte[] data)
        {
        }

        public virtual void UpdateAttachment(AttachmentItem attachmentItem, string attachmentPath)
        {
        }

        public virtual void DeleteAttachment(AttachmentItem attachmentItem)
        {
        }

        public virtual void DeleteAttachments(Connection connection, object transaction)
        {
        }

        /// <summary>Encrypts the content of an attachment with a key tied to its entry and to the attachment itself.</summary>
        protected byte[] EncryptAttachment(AttachmentItem attachmentItem, byte[] data)
        {
            if (attachmentItem == null || data == null)
                return data;

            return EncryptionManager.EncryptWithSalt(data, attachmentItem.ConnectionID.ToString(), attachmentItem.ID.ToString());
        }

        protected byte[] DecryptAttachment(AttachmentItem attachmentItem, byte[] data)
        {
            if (attachmentItem == null || data == null)
                return data;

            return EncryptionManager.DecryptWithSalt(data, attachmentItem.ConnectionID.ToString(), attachmentItem.ID.ToString());
        }
    }
}
