using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A Windows update (hot fix) installed on a computer of the inventory.
    /// </summary>
    public class RemoteQuickFixEngineering
    {
        public string Caption { get; set; }

        public string Description { get; set; }

        public string FixComments { get; set; }

        public string FixStatus { get; set; }

        public string HotFixID { get; set; }

        public DateTime InstallDate { get; set; }

        public string InstalledOn { get; set; }

        public string Name { get; set; }

        public string ServicePackInEffect { get; set; }
    }
}
