/*
 * Keeps a connection's inventory snapshots as private attachments of the Inventory subtype in the
 * current data source. Both reads fall back to an empty list or a blank item when offline, when
 * attachments are unsupported, or when the connection's attachments can't be viewed. Saving and
 * deleting have no such checks.
 */
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class InventoryHistoryManager
    {
        public static Business.SortableBindingList<AttachmentItem> GetHistory(Connection connection)
        {
            if (!OfflineManager.IsOffline && ConnectionManager.DataSource.Attachment.IsSupported && AttachmentManager.CanView(connection))
            {
                return ConnectionManager.DataSource.Attachment.GetPrivateAttachments(connection, PrivateAttachmentType.Inventory);
            }

            return new Business.SortableBindingList<AttachmentItem>();
        }

        public static AttachmentItem GetLastInventory(Connection connection)
        {
            if (!OfflineManager.IsOffline && ConnectionManager.DataSource.Attachment.IsSupported && AttachmentManager.CanView(connection))
            {
                // Sorting ascending by CreationDateTime makes LastOrDefault pick the newest
                // snapshot. With no snapshots it yields null, which the next line turns into a
                // blank item.
                var lastAttachment = ConnectionManager.DataSource.Attachment.GetPrivateAttachments(connection, PrivateAttachmentType.Inventory).OrderBy(wk => wk.CreationDateTime).LastOrDefault();

                return lastAttachment ?? new AttachmentItem();
            }

            return new AttachmentItem();
        }

        public static void SaveHistory(Connection connection, InventorySystemInformation systemInformation)
        {
            var attachItem = new AttachmentItem();
            attachItem.ConnectionID = connection.ID;
            attachItem.IsPrivate = true;
            // The subtype is stored as the enum member's name text.
            attachItem.PrivateSubType = PrivateAttachmentType.Inventory.ToString();

            // The serialized bytes of systemInformation become the attachment's content.
            ConnectionManager.DataSource.Attachment.SaveAttachment(attachItem, null, SerializationManager.SaveObjectToBytes(systemInformation));
        }

        public static void DeleteHistory(AttachmentItem attachmentItem)
        {
            ConnectionManager.DataSource.Attachment.DeleteAttachment(attachmentItem);
        }
    }
}
