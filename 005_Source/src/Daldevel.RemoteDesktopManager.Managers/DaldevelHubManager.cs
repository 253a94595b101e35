using System;
using System.Linq;
using Daldevel.Hub.Interoperability.Entities;
using Daldevel.Hub.Interoperability.Entities.Entries;
using Daldevel.Hub.Interoperability.Entities.Instances;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Access to the vaults and entries of a Hub. The connection is made by <see cref="DaldevelHubImporterManager"/>
    /// with the sign-in of the online account.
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

        /// <summary>
        /// Signs the client in to the online account, unless it already holds a token.
        /// </summary>
        public static bool Login(IRDMOClient client, string userName = null)
        {
            if (client == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(client.BearerToken))
            {
                var result = client.Login(userName, null, false, "Hub", string.Empty);
                if (result == null || result.Result != RDMOLoginResult.Success)
                {
                    return false;
                }

                client.PersistHeader(result);
            }

            return !string.IsNullOrEmpty(client.BearerToken);
        }

        public static bool Login(RDMOWebApiClient client)
        {
            return Login(client, client?.InitialUserName);
        }
    }
}
