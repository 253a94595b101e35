// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
namespace Daldevel.Hub.Interoperability.Entities.Entries
{
    public class WifiEntry : HubEntry
    {
        public string AirportID { get; set; }

        public string AttachStoragePassword { get; set; }

        public string IPAddress { get; set; }

        public string NetworkName { get; set; }

        public string StationName { get; set; }

        public string StationPassword { get; set; }

        public string SupportPhone { get; set; }

        public string WirelessNetworkPassword { get; set; }

        public long WirelessSecurity { get; set; }
    }
}
