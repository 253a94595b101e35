using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Criteria for reading todo items; an empty value means "any".
    /// </summary>
    public class TodoFilter
    {
        public bool? Active { get; set; }

        public Guid? ConnectionID { get; set; }

        public DateTime? CreationEndDateTime { get; set; }

        public DateTime? CreationStartDateTime { get; set; }

        public DateTime? DueEndDateTime { get; set; }

        public DateTime? DueStartDateTime { get; set; }

        public int[] Status { get; set; }

        public Guid? TodoID { get; set; }

        public Guid[] UserInfoID { get; set; }
    }
}
