using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class TruncateHistoryFilter
    {
        public DateTime ModifiedDate { get; set; }
    }
}
