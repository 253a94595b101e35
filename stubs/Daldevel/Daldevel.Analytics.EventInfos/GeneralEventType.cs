// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.EventInfos
{
    /// <summary>
    /// What a general analytics event reports.
    /// </summary>
    public enum GeneralEventType
    {
        ApplicationStart
    }
}
