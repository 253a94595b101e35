// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
namespace Daldevel.Hub.Interoperability.Entities.Entries
{
    public class SINEntry : HubEntry
    {
        public string SIN { get; set; }
    }
}
