using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public partial class SubscriptionEntity
    {
        public string Filter { get; set; }

        public Guid? FilterID { get; set; }

        public Guid ID { get; set; }

        public bool IsActive { get; set; }

        public bool IsAdd { get; set; }

        public bool IsDelete { get; set; }

        public bool IsEdit { get; set; }

        public Guid UserID { get; set; }
    }
}
