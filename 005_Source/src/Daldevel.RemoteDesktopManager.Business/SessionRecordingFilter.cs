using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SessionRecordingFilter
    {
        public Guid? ConnectionID { get; set; }

        public DateTime? EndDate { get; set; }

        public DateTime? StartDate { get; set; }
    }
}
