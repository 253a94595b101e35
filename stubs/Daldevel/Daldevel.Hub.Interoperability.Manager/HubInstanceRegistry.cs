// Stand-in for the Hub interoperability library (not available): the Hubs already connected, by address and account.
using System;
using System.Collections.Generic;
using Daldevel.Hub.Interoperability.Entities.Instances;

namespace Daldevel.Hub.Interoperability.Manager
{
    public static class HubInstanceRegistry
    {
        private static readonly Dictionary<string, HubInstance> Instances = new Dictionary<string, HubInstance>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Keeps a Hub that was just connected (HubManager.Connect).</summary>
        internal static void Add(string host, string userName, HubInstance instance)
        {
            lock (Instances)
            {
                Instances[Key(host, userName)] = instance;
            }
        }

        public static HubInstance Get(string host, string userName)
        {
            lock (Instances)
            {
                HubInstance instance;
                return Instances.TryGetValue(Key(host, userName), out instance) ? instance : null;
            }
        }

        public static bool Has(string host, string userName)
        {
            lock (Instances)
            {
                return Instances.ContainsKey(Key(host, userName));
            }
        }

        private static string Key(string host, string userName)
        {
            return (host ?? string.Empty).TrimEnd('/') + "|" + (userName ?? string.Empty);
        }
    }
}
