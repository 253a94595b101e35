// Stand-in for the Hub interoperability library (not available): adds entries to a vault of a connected Hub.
using Daldevel.Hub.Interoperability.Common;
using Daldevel.Hub.Interoperability.Entities;
using Daldevel.Hub.Interoperability.Entities.Instances;

namespace Daldevel.Hub.Interoperability.Handler
{
    public static class Importer
    {
        public static HubRequestResult<HubEntry> AddEntry(HubInstance instance, HubEntry entry)
        {
            if (instance == null)
            {
                return new HubRequestResult<HubEntry>("No Hub is connected.", null);
            }

            if (entry == null)
            {
                return new HubRequestResult<HubEntry>("No entry to add.", null);
            }

            return instance.AddEntry(entry);
        }
    }
}
