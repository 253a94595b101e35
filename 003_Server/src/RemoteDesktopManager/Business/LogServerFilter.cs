using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class LogServerFilter
    {
        public int? Category { get; set; }

        public DateTime? FromDate { get; set; }

        public int? MessageType { get; set; }

        public string RepositoryID { get; set; }

        public string Text { get; set; }

        public DateTime? ToDate { get; set; }

        public string UserName { get; set; }
    }
}
