using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A data source of the online account.
    /// </summary>
    public class RDMODataSourceInfo
    {
        public string Description { get; set; }

        public Guid ID { get; set; }

        public string Name { get; set; }

        public SubscriptionProductType SubscriptionType { get; set; }
    }
}
