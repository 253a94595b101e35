using System;
using System.Linq;
using Daldevel.Hub.Interoperability.Entities;
using Daldevel.Hub.Interoperability.Entities.Entries;
using Daldevel.Hub.Interoperability.Entities.Instances;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Access to the vaults and entries of a Hub. The connection is made by <see cref="DaldevelHubImporterManager"/>;
    /// the sign-in to the vendor cloud is not part of this code: a client is logged when it already holds a token.
    /// </summary>
    public static class DaldevelHubManager
    {
        public static bool ConnectToHub(string host, string masterKey, Guid connectionID)
        {
            if (string.IsNullOrEmpty(host))
            {
                return false;
            }

            return DaldevelHubImporterManager.Connect(host, masterKey);
        }

        public static HubEntry[] GetEntries(HubInstance instance, Guid vaultID)
        {
            var result = instance?.GetEntries(vaultID);
            return result != null && result.Success ? result.Data : null;
        }

        public static HubEntry GetEntry(HubInstance instance, Guid id)
        {
            var result = instance?.GetEntry(id);
            return result != null && result.Success ? result.Data : null;
        }

        public static HubVault GetVault(HubInstance instance, Guid id)
        {
            return GetVaults(instance)?.FirstOrDefault(v => v.ID == id);
        }

        public static HubVault[] GetVaults(HubInstance instance)
        {
            return instance == null ? null : DaldevelHubImporterManager.GetVaults(instance);
        }

        public static bool Login(IRDMOClient client, string userName = null)
        {
            return !string.IsNullOrEmpty(client?.BearerToken);
        }

        public static bool Login(RDMOWebApiClient client)
        {
            return !string.IsNullOrEmpty(client?.BearerToken);
        }
    }
}
