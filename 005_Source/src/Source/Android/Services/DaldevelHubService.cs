/*
 * Fronts hub access through two static managers. The importer client and its logged-in flag come
 * from DaldevelHubImporterManager, while connecting, login and vault and entry reads go to
 * DaldevelHubManager. No fields are kept, so the flag is shared by every instance.
 */
using System;
using Daldevel.Hub.Interoperability.Entities;
using Daldevel.Hub.Interoperability.Entities.Entries;
using Daldevel.Hub.Interoperability.Entities.Instances;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DaldevelHubService : IDaldevelHubService
    {
        public IRDMOClient HubClientImporter => DaldevelHubImporterManager.HubClientImporter;

        /// <summary>
        /// Setting this changes the manager's static flag, so the new value is seen by every
        /// service instance and by any other code reading that manager.
        /// </summary>
        public bool IsLoggedToImporter
        {
            get => DaldevelHubImporterManager.IsLogged;
            set => DaldevelHubImporterManager.IsLogged = value;
        }

        public string ServiceName => "DaldevelHubService";

        public bool ConnectToHub(string host, string masterKey, Guid connectionID)
        {
            return DaldevelHubManager.ConnectToHub(host, masterKey, connectionID);
        }

        /// <summary>
        /// Entries are fetched per vault ID within a given instance; the vault and entry lookups
        /// below take the instance together with the item's Guid.
        /// </summary>
        public HubEntry[] GetEntries(HubInstance instance, Guid vaultID)
        {
            return DaldevelHubManager.GetEntries(instance, vaultID);
        }

        public HubEntry GetEntry(HubInstance instance, Guid id)
        {
            return DaldevelHubManager.GetEntry(instance, id);
        }

        public HubVault GetVault(HubInstance instance, Guid id)
        {
            return DaldevelHubManager.GetVault(instance, id);
        }

        public HubVault[] GetVaults(HubInstance instance)
        {
            return DaldevelHubManager.GetVaults(instance);
        }

        /// <summary>
        /// Forwards to the manager's Login; username defaults to null and is passed through as is.
        /// </summary>
        public bool LoginToLucid(IRDMOClient hubClient, string username = null)
        {
            return DaldevelHubManager.Login(hubClient, username);
        }
    }
}
