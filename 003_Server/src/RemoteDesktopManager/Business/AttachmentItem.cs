using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AttachmentItem
    {
        public AttachmentItem()
        {
            ID = Guid.NewGuid();
            Document = new DocumentConnection();
        }

        public Guid ConnectionID { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreationDateTime { get; set; }

        public ConnectionDisplayMode DisplayMode { get; set; }

        public DocumentConnection Document { get; set; }

        public string Filename { get; set; }

        public string GroupName { get; set; }

        public string HistoryID { get; set; }

        public Guid ID { get; set; }

        public bool IsPrivate { get; set; }

        public string PrivateSubType { get; set; }

        public Guid SecurityGroup { get; set; }

        public int Size { get; set; }

        public string Title { get; set; }
    }
}
