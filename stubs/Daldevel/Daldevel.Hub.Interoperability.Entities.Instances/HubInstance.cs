// Stand-in for the Hub interoperability library (not available): a connected Hub. Its requests go to the Hub's REST
// API at its address ({host}/api/...) with the session that the connection opened (see HubManager.Connect); entries
// travel as JSON with the name of their kind in "type".
using System;
using System.Linq;
using System.Net;
using Daldevel.Hub.Interoperability.Common;
using Daldevel.Hub.Interoperability.Entities.Entries;
using Newtonsoft.Json.Linq;
using PasswordManagerAccess.Common;

namespace Daldevel.Hub.Interoperability.Entities.Instances
{
    /// <summary>
    /// A Hub the application is connected to.
    /// </summary>
    public class HubInstance
    {
        private readonly string session;

        public HubInstance(string host, string session)
        {
            this.Host = host;
            this.session = session;
        }

        public string Host { get; }

        public HubRequestResult<HubEntry> AddEntry(HubEntry entry)
        {
            var json = JObject.FromObject(entry);
            json["type"] = entry.GetType().Name;
            return this.Request(() => ToEntry(this.Send("POST", "vaults/" + entry.VaultID + "/entries", json)));
        }

        public HubRequestResult<HubEntry[]> GetEntries(Guid vaultID)
        {
            return this.Request(() => this.Send("GET", "vaults/" + vaultID + "/entries", null).Select(ToEntry).ToArray());
        }

        public HubRequestResult<HubEntry> GetEntry(Guid id)
        {
            return this.Request(() => ToEntry(this.Send("GET", "entries/" + id, null)));
        }

        public HubRequestResult<HubVault[]> GetVaults()
        {
            return this.Request(() => this.Send("GET", "vaults", null).ToObject<HubVault[]>());
        }

        private static HubEntry ToEntry(JToken json)
        {
            var type = typeof(CredentialEntry).Assembly.GetType(typeof(CredentialEntry).Namespace + "." + (string)json["type"]);
            return (HubEntry)json.ToObject(type);
        }

        private HubRequestResult<T> Request<T>(Func<T> request)
        {
            try
            {
                return new HubRequestResult<T>(request());
            }
            catch (Exception e) when (e is WebException || e is BadCredentialsException)
            {
                return new HubRequestResult<T>(e.Message, this.Host + ": " + e.Message);
            }
        }

        private JToken Send(string method, string path, JToken body)
        {
            return VaultClient.Send(method, this.Host.TrimEnd('/') + "/api/" + path, this.session, body);
        }
    }
}
