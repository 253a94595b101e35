// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.EventInfos.System
{
    public class DeviceEventInfo
    {
        public DeviceEventInfo(AndroidDeviceEventInfo androidDeviceEventInfo)
        {
            this.AndroidDeviceEventInfo = androidDeviceEventInfo;
        }

        public AndroidDeviceEventInfo AndroidDeviceEventInfo { get; }
    }
}
