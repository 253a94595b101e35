// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
using System;

namespace Daldevel.Hub.Interoperability.Entities
{
    /// <summary>
    /// An entry of a Hub vault; the kinds of entries derive from it.
    /// </summary>
    public abstract class HubEntry
    {
        protected HubEntry()
        {
            this.Credential = new HubEntryCredential();
        }

        public HubEntryCredential Credential { get; }

        public string Description { get; set; }

        public string Documentation { get; set; }

        public Guid ID { get; set; }

        public string Name { get; set; }

        public string[] Tags { get; set; }

        public Guid VaultID { get; set; }
    }
}
