using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class ConnectionInfoEntity
    {
        public int AttachmentCount { get; set; }

        public int AttachmentPrivateCount { get; set; }

        public ConnectionType ConnectionType { get; set; }

        public string Data { get; set; }

        public string GroupMain { get; set; }

        public int HandbookCount { get; set; }

        public Guid ID { get; set; }

        public bool IsPrivate { get; set; }

        public IntelligentCacheAction IntelligentCacheAction { get; set; }

        public ConnectionMetaDataEntity MetaData { get; set; }

        public Guid? RepositoryID { get; set; }

        public string SecurityGroup { get; set; }

        public int TodoOpenCount { get; set; }
    }
}
