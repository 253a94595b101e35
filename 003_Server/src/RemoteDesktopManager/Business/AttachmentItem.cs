using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AttachmentItem
    {
        public Guid ConnectionID { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreationDateTime { get; set; }

        public string Filename { get; set; }

        public Guid ID { get; set; }

        public bool IsPrivate { get; set; }

        public string PrivateSubType { get; set; }

        public int Size { get; set; }

        public string Title { get; set; }
    }
}
