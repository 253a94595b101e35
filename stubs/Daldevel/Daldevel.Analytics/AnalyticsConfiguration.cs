// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
using Daldevel.Analytics.ErrorHandling;

namespace Daldevel.Analytics
{
    /// <summary>
    /// What the analytics client needs: the key it authenticates with, the application it reports for and who handles its errors.
    /// </summary>
    public class AnalyticsConfiguration
    {
        public AnalyticsConfiguration(string authenticationEncodedKey, string applicationID, IErrorHandler errorHandler)
        {
            this.AuthenticationEncodedKey = authenticationEncodedKey;
            this.ApplicationID = applicationID;
            this.ErrorHandler = errorHandler;
        }

        public string ApplicationID { get; }

        public string AuthenticationEncodedKey { get; }

        public IErrorHandler ErrorHandler { get; }
    }
}
