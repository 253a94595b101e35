// Stand-in for the Hub interoperability library (not available). The Hub service cannot be reached from this build:
// every request fails cleanly with a message.
using System;
using Daldevel.Hub.Interoperability.Common;

namespace Daldevel.Hub.Interoperability.Entities.Instances
{
    /// <summary>
    /// A Hub the application is connected to.
    /// </summary>
    public class HubInstance
    {
        private const string NotAvailable = "The Hub service is not available.";

        public HubInstance(string host)
        {
            this.Host = host;
        }

        public string Host { get; }

        public HubRequestResult<HubEntry> AddEntry(HubEntry entry)
        {
            return new HubRequestResult<HubEntry>(NotAvailable, this.Host);
        }

        public HubRequestResult<HubEntry[]> GetEntries(Guid vaultID)
        {
            return new HubRequestResult<HubEntry[]>(NotAvailable, this.Host);
        }

        public HubRequestResult<HubEntry> GetEntry(Guid id)
        {
            return new HubRequestResult<HubEntry>(NotAvailable, this.Host);
        }

        public HubRequestResult<HubVault[]> GetVaults()
        {
            return new HubRequestResult<HubVault[]>(NotAvailable, this.Host);
        }
    }
}
