// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.EventInfos.DataSource
{
    /// <summary>
    /// Details of a Remote Desktop Manager Server data source.
    /// </summary>
    public class DPSEventInfo
    {
        public DPSEventInfo(bool useAzureADAuthentication, int numberOfRepositories)
        {
            this.UseAzureADAuthentication = useAzureADAuthentication;
            this.NumberOfRepositories = numberOfRepositories;
        }

        public int NumberOfRepositories { get; }

        public bool UseAzureADAuthentication { get; }
    }
}
