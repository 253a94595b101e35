// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.ErrorHandling
{
    /// <summary>
    /// Told by the analytics client when it fails to send events.
    /// </summary>
    public interface IErrorHandler
    {
        void HandleError(AnalyticsException ex);
    }
}
