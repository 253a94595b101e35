// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.EventInfos.System
{
    /// <summary>
    /// The operating system an analytics event comes from.
    /// </summary>
    public enum PlatformType
    {
        Android
    }
}
