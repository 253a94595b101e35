// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
using System;

namespace Daldevel.Hub.Interoperability.Entities.Entries
{
    public class PassportEntry : HubEntry
    {
        public string Country { get; set; }

        public DateTime ExpirationDate { get; set; }

        public string FirstName { get; set; }

        public long Gender { get; set; }

        public string LastName { get; set; }

        public string MiddleName { get; set; }

        public string PassportNumber { get; set; }
    }
}
