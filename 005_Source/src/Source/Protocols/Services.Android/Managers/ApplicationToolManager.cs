/*
 * Collects application-tool add-ons in one static list, wrapping each registered interface
 * instance in an ApplicationToolAddOn entry.
 */
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ApplicationToolManager
    {
        private static readonly List<ApplicationToolAddOn> ApplicationToolAddOns = new List<ApplicationToolAddOn>();

        public static void AddDefaultApplicationTools()
        {
        }

        public static void RegisterAddOn(IApplicationToolAddOn applicationToolAddOn, bool isAddOn)
        {
            // Null instances and instances whose ID is an empty Guid are dropped without notice.
            // IDs are not checked for duplicates, so registering the same add-on twice adds two
            // entries.
            if (applicationToolAddOn == null || applicationToolAddOn.AddOnID == global::System.Guid.Empty)
            {
                return;
            }

            var applicationToolAddOnData = new ApplicationToolAddOn(applicationToolAddOn);
            ApplicationToolAddOns.Add(applicationToolAddOnData);
            applicationToolAddOnData.IsAddOn = isAddOn;
        }
    }
}
