// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
using System;

namespace Daldevel.Hub.Interoperability.Entities.Entries
{
    public class CreditCardEntry : HubEntry
    {
        public string CardNumber { get; set; }

        public string CardOwner { get; set; }

        public string CardType { get; set; }

        public string CustomerPhone { get; set; }

        public string InternationalPhone { get; set; }

        public string IssuingBank { get; set; }

        public string PIN { get; set; }

        public string Password { get; set; }

        public string SecureCode { get; set; }

        public DateTime ValidFrom { get; set; }

        public DateTime ValidUntil { get; set; }

        public string ValidationCode { get; set; }

        public string VerifiedBy { get; set; }
    }
}
