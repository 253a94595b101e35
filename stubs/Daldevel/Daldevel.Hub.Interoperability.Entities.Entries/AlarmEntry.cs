// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
namespace Daldevel.Hub.Interoperability.Entities.Entries
{
    public class AlarmEntry : HubEntry
    {
        public string AlarmCode { get; set; }

        public string EmpCode { get; set; }

        public string EmpName { get; set; }
    }
}
