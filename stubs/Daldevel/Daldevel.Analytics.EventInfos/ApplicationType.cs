// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.EventInfos
{
    /// <summary>
    /// The application an analytics event comes from.
    /// </summary>
    public enum ApplicationType
    {
        DaldevelAccountAndroid
    }
}
