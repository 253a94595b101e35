using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public partial class SaveInfoItem
    {
        public Guid ID { get; set; }

        public SaveResult Result { get; set; }
    }
}
