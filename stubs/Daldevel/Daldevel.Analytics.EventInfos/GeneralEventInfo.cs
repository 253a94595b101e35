// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
using Daldevel.Analytics.EventInfos.System;

namespace Daldevel.Analytics.EventInfos
{
    public class GeneralEventInfo
    {
        public GeneralEventInfo(DeviceEventInfo deviceEventInfo, GeneralEventType eventType)
        {
            this.DeviceEventInfo = deviceEventInfo;
            this.EventType = eventType;
        }

        public DeviceEventInfo DeviceEventInfo { get; }

        public GeneralEventType EventType { get; }
    }
}
