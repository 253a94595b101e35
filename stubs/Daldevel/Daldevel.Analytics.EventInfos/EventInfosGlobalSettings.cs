// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
using System;
using Daldevel.Analytics.EventInfos.System;

namespace Daldevel.Analytics.EventInfos
{
    /// <summary>
    /// What every event tells about where it comes from: the application, the installation, the device, the platform.
    /// </summary>
    public static class EventInfosGlobalSettings
    {
        public static ApplicationEventInfo ApplicationEventInfo { get; set; }

        public static DeviceEventInfo DeviceEventInfo { get; set; }

        public static Guid InstallID { get; set; }

        public static PlatformEventInfo PlatformEventInfo { get; set; }
    }
}
