// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.EventInfos
{
    public class ApplicationEventInfo
    {
        public ApplicationEventInfo(ApplicationType applicationType, string version, string edition)
        {
            this.ApplicationType = applicationType;
            this.Version = version;
            this.Edition = edition;
        }

        public ApplicationType ApplicationType { get; }

        public string Edition { get; }

        public string Version { get; }
    }
}
