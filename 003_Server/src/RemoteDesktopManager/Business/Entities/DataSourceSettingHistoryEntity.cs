using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class DataSourceSettingHistoryEntity
    {
        public string Data { get; set; }

        public bool EventProcessed { get; set; }

        public int ID { get; set; }

        public DateTime ModifiedDate { get; set; }

        public string ModifiedLoggedUserName { get; set; }

        public string ModifiedUserName { get; set; }
    }
}
