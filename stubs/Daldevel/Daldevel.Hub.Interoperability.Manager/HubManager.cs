// Stand-in for the Hub interoperability library (not available): opens a Hub with its master key and the sign-in of
// the account (the access token of the context), at {host}/api/connect.
using System;
using System.Net;
using Daldevel.Hub.Interoperability.Entities.Authentication;
using Daldevel.Hub.Interoperability.Entities.Instances;
using Daldevel.Hub.Interoperability.Exceptions;
using Newtonsoft.Json.Linq;
using PasswordManagerAccess.Common;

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

            try
            {
                var answer = VaultClient.Send("POST", host.TrimEnd('/') + "/api/connect", context?.Tokens.AccessToken, new JObject { ["masterKey"] = masterKey });
                var instance = new HubInstance(host, (string)answer["session"]);
                HubInstanceRegistry.Add(host, (string)answer["email"], instance);
                return instance;
            }
            catch (BadCredentialsException e) when (e.Code == "wrong_master_key")
            {
                throw new InvalidMasterKeyHubException(e.Message, e);
            }
            catch (BadCredentialsException e)
            {
                throw new HubException("Not signed in.", e.Message, e);
            }
            catch (WebException e)
            {
                throw new HubException("The Hub can't be reached.", host + ": " + e.Message, e);
            }
        }
    }
}
