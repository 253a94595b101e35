// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.EventInfos.System
{
    public class PlatformEventInfo
    {
        public PlatformEventInfo(PlatformType platformType, string version)
        {
            this.PlatformType = platformType;
            this.Version = version;
        }

        public PlatformType PlatformType { get; }

        public string Version { get; }
    }
}
