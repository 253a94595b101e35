using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class GroupInfoEntity
    {
        public string Description { get; set; }

        public Guid ID { get; set; }

        public string Name { get; set; }

        public string OriginalName { get; set; }
    }
}
