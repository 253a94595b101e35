using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class SubscriptionEntity
    {
        public Guid ID { get; set; }

        public bool IsActive { get; set; }

        public bool IsAdd { get; set; }

        public bool IsDelete { get; set; }

        public bool IsEdit { get; set; }

        public Guid UserID { get; set; }
    }
}
