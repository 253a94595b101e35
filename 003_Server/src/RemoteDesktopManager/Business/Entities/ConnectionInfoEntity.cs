using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class ConnectionInfoEntity
    {
        public string Data { get; set; }

        public Guid ID { get; set; }

        public bool IsPrivate { get; set; }

        public Guid? RepositoryID { get; set; }

        public string SecurityGroup { get; set; }
    }
}
