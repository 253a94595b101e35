// Stand-in for the analytics client library (not available): posts each event the application hands to it, as JSON,
// to the endpoint it is given; without an endpoint nothing leaves the device.
using System;
using System.Net;
using Daldevel.Analytics.ErrorHandling;
using Daldevel.Analytics.EventInfos;
using Daldevel.Analytics.EventInfos.DataSource;
using Newtonsoft.Json;

namespace Daldevel.Analytics
{
    /// <summary>
    /// Sends the usage events of the application to the analytics service.
    /// </summary>
    public class AnalyticsClient
    {
        private readonly AnalyticsConfiguration configuration;

        public AnalyticsClient(AnalyticsConfiguration configuration)
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        /// <summary>
        /// Where the events are posted; none by default.
        /// </summary>
        public static Uri Endpoint { get; set; }

        public void AddDataSourceEvent(DataSourceEventInfo eventInfo)
        {
            this.Add("DataSource", eventInfo);
        }

        public void AddGeneralEvent(GeneralEventInfo eventInfo)
        {
            this.Add("General", eventInfo);
        }

        private void Add(string kind, object eventInfo)
        {
            var item = new
            {
                Kind = kind,
                ApplicationID = this.configuration.ApplicationID,
                EventInfosGlobalSettings.InstallID,
                Application = EventInfosGlobalSettings.ApplicationEventInfo,
                Platform = EventInfosGlobalSettings.PlatformEventInfo,
                Date = DateTime.UtcNow,
                Event = eventInfo
            };

            var endpoint = Endpoint;
            if (endpoint == null)
            {
                return;
            }

            try
            {
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.Headers[HttpRequestHeader.Authorization] = "Basic " + this.configuration.AuthenticationEncodedKey;
                    client.UploadString(endpoint, "POST", JsonConvert.SerializeObject(item));
                }
            }
            catch (WebException ex)
            {
                this.configuration.ErrorHandler?.HandleError(new AnalyticsException("The event could not be sent: " + ex.Message, ex));
            }
        }
    }
}
