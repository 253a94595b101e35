// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
namespace Daldevel.Hub.Interoperability.Entities.Entries
{
    public class WebsiteEntry : HubEntry
    {
        public bool ExtEnabled { get; set; }

        public MatchDetectionType MatchDetectionType { get; set; }

        public string Url { get; set; }
    }
}
