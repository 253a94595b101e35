using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// An entry as sent with the data source settings.
    /// </summary>
    public class RDMOConnectionInfo
    {
        public string Data { get; set; }

        public Guid ID { get; set; }

        public bool IsPrivate { get; set; }

        public Guid? RepositoryID { get; set; }

        public string SecurityGroup { get; set; }

        public ConnectionInfoEntity ToConnectionInfoEntity()
        {
            return new ConnectionInfoEntity
            {
                ID = this.ID,
                Data = this.Data,
                IsPrivate = this.IsPrivate,
                RepositoryID = this.RepositoryID,
                SecurityGroup = this.SecurityGroup
            };
        }
    }
}
