// Stand-in for the Hub interoperability library (not available): opens a Hub with its master key and the sign-in of
// the account. The Hub service itself cannot be reached from this build (see HubInstance).
using System;
using Daldevel.Hub.Interoperability.Entities.Authentication;
using Daldevel.Hub.Interoperability.Entities.Instances;
using Daldevel.Hub.Interoperability.Exceptions;

namespace Daldevel.Hub.Interoperability.Manager
{
    public static class HubManager
    {
        public static HubInstance Connect(string host, string masterKey, LucidContext context)
        {
            if (string.IsNullOrEmpty(host))
            {
                throw new ArgumentNullException(nameof(host));
            }

            if (string.IsNullOrEmpty(masterKey))
            {
                throw new InvalidMasterKeyHubException("The master key is empty.");
            }

            if (context == null || string.IsNullOrEmpty(context.Tokens.AccessToken))
            {
                throw new HubException("Not signed in.", "The Hub is opened with the sign-in of the online account.");
            }

            return new HubInstance(host);
        }
    }
}
