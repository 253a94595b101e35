// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
namespace Daldevel.Hub.Interoperability.Entities.Entries
{
    public class SafetyDepositEntry : HubEntry
    {
        public string Address { get; set; }

        public string BoxNumber { get; set; }

        public string Institution { get; set; }

        public string Passcode { get; set; }

        public string Phone { get; set; }
    }
}
