/*
 * Talks to a password-manager web service over REST and manages the auth tokens used to call it.
 * The request builders produce RestSharp GET requests that put resource and account IDs in URL
 * segments and the token in an AuthToken header. The fetch methods send these requests,
 * deserialize the JSON envelope with Newtonsoft.Json, and return the payload only when the
 * operation status is "SUCCESS"; on any other outcome they log, sometimes show the server message,
 * and return null, an empty string or an empty array. The token methods merge tokens from user
 * settings with tokens from a local "PMProSavedTokens" file and match them case-insensitively.
 * When no usable token is found, the user is asked for a new one, which is saved to settings.
 * Every member is static and the class keeps no fields, so all token state lives in the user
 * settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Newtonsoft.Json;
using RestSharp;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public class PMProManager
    {
        /// <summary>
        /// Copies the settings token array element by element into a new array on every read, so
        /// changing the returned array leaves the settings array untouched.
        /// </summary>
        private static PMProToken[] PMProTokenArray
        {
            get
            {
                List<PMProToken> result = new List<PMProToken>();

                PMProToken[] tkns = DataSourceService.UserSettings.PMProTokenArray;

                for (int i = 0; i < tkns.Length; i++)
                {
                    PMProToken token = tkns[i];

                    result.Add(token);
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// Prefills an editor with this machine's name, an empty token, and the user name that the
        /// local tokens link to authToken (empty if none). If the editor returns null, for example
        /// on cancel, nothing is saved and null is returned. Otherwise the token is added to the
        /// settings list and the settings are saved before the token string is returned.
        /// ResolveLocalToken uses this as its last fallback.
        /// </summary>
        public static string AskForNewAuthToken(string authToken)
        {
            PMProToken token = new PMProToken();

            token.Workstation = Environment.MachineName;
            token.UserName = GetSavedUsernameForToken(authToken);
            token.Token = String.Empty;

            token = UIService.ShowPMProAccountEditor(null, token, false, true);

            if (token == null)
            {
                return null;
            }

            DataSourceService.UserSettings.PMProTokenList.Add(token);

            DataSourceService.SaveUserSettings();

            return token.Token;
        }

        /// <summary>
        /// Gets the local account details on the instance.
        /// </summary>
        public static PMProResourceAccountDetail GetAccountDetails(string host, int port, string resourceID, string accountID, string authToken)
        {
            try
            {
                // AddPortToHost combines host and port into the client's base URL; the request
                // then supplies only the path under it.
                var client = new RestClient(BusinessHelper.AddPortToHost(host, port));

                var request = GetResourceAccountDetailsRequest(resourceID, accountID, authToken);

                // RestSharp reports transport failures in ErrorException rather than throwing, so
                // this check must come before the content is parsed.
                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    LogManager.LogSilentError(response.ErrorException);
                    return null;
                }

                var details = JsonConvert.DeserializeObject<PMProResourceAccountDetailsResponse>(response.Content);

                var operation = details.Operation;
                // A body that parses but has no operation object yields null without showing the
                // user any message.
                if (operation == null)
                {
                    return null;
                }

                // The status must equal "SUCCESS" exactly, case included. Any other value is
                // logged and also shown to the user in an error dialog.
                if (details.Operation.Result.Status != "SUCCESS")
                {
                    LogManager.LogSilentError(details.Operation.Result.Message);
                    UIService.ShowErrorMessage(details.Operation.Result.Message);

                    return null;
                }

                return details.Operation.Details;
            }
            catch (Exception ex)
            {
                // Parse failures and any other exception are only logged. Control then falls
                // through to the null return below.
                LogManager.LogSilentError(ex);
            }

            return null;
        }

        /// <summary>
        /// Gets the local account name on the instance.
        /// </summary>
        public static string GetAccountName(CredentialsConnection connection)
        {
            try
            {
                // Both the base URL and the request parameters come from the connection's stored
                // host, port, resource ID and auth token.
                var client = new RestClient(BusinessHelper.AddPortToHost(connection.PMProWebUrl, connection.PMProPort));

                var request = GetResourceAccountListRequest(connection.PMProResourceID, connection.PMProAuthToken);

                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    LogManager.LogSilentError(response.ErrorException);
                    return string.Empty;
                }

                var accountList = JsonConvert.DeserializeObject<PMProResourceAccountListResponse>(response.Content);

                var operation = accountList.Operation;
                if (operation == null)
                {
                    return string.Empty;
                }

                if (accountList.Operation.Result.Status != "SUCCESS")
                {
                    LogManager.LogSilentError(accountList.Operation.Result.Message);
                    UIService.ShowErrorMessage(accountList.Operation.Result.Message);

                    return string.Empty;
                }

                if (accountList.Operation.Details == null)
                {
                    return string.Empty;
                }

                var accounts = accountList.Operation.Details.Accounts;

                // Compares account IDs with ordinal, case-sensitive equality and returns the first
                // match's name. When nothing matches, control falls through to the final empty
                // string, the same value returned on every error, so callers cannot tell "not
                // found" from a failure.
                for (int i = 0; i < accounts.Length; i++)
                {
                    var account = accounts[i];

                    if (connection.PMProAccountID == account.AccountID)
                    {
                            return account.AccountName;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the list of all local accounts on the instance.
        /// </summary>
        public static KeyValuePair<string, string>[] GetAccounts(CredentialsConnection connection)
        {
            // A null connection gives null, while every failure in the other overload gives an
            // empty array, so callers may see either value.
            if (connection == null)
            {
                return null;
            }

            // This overload adds the port to the host. The other overload uses host exactly as
            // given, so any port must already be part of it.
            return GetAccounts(BusinessHelper.AddPortToHost(connection.PMProWebUrl, connection.PMProPort), connection.PMProResourceID, connection.PMProAuthToken);
        }

        /// <summary>
        /// Gets the list of all local accounts on the instance.
        /// </summary>
        public static KeyValuePair<string, string>[] GetAccounts(string host, string resourceID, string authToken)
        {
            // The list is created before the try, so every exit, including an exception partway
            // through the loop, returns the pairs collected so far.
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();

            try
            {
                var client = new RestClient(host);

                var request = GetResourceAccountListRequest(resourceID, authToken);

                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    LogManager.LogSilentError(response.ErrorException);
                    return result.ToArray();
                }

                var accountList = JsonConvert.DeserializeObject<PMProResourceAccountListResponse>(response.Content);

                var operation = accountList.Operation;
                if (operation == null)
                {
                    return result.ToArray();
                }

                if (accountList.Operation.Result.Status != "SUCCESS")
                {
                    LogManager.LogSilentError(accountList.Operation.Result.Message);
                    UIService.ShowErrorMessage(accountList.Operation.Result.Message);

                    return result.ToArray();
                }

                if (accountList.Operation.Details == null)
                {
                    return result.ToArray();
                }

                var accounts = accountList.Operation.Details.Accounts;

                for (int i = 0; i < accounts.Length; i++)
                {
                    var account = accounts[i];

                    // The key is the account ID and the value is the account name; order follows
                    // the server's list.
                    result.Add(new KeyValuePair<string, string>(account.AccountID, account.AccountName));
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Collects the tokens from settings and then those parsed from the saved-token file into
        /// one array. Duplicates between the two sources are kept, so lookups that take the first
        /// match see the settings entries first.
        /// </summary>
        public static PMProToken[] GetAllLocalTokens()
        {
            PMProToken pmToken;

            List<PMProToken> result = new List<PMProToken>();

            result.AddRange(DataSourceManager.UserSettings.PMProTokenArray);

            try
            {
                // The relative file name resolves against the process's current directory. If the
                // file is missing, only the settings tokens are returned.
                if (File.Exists("PMProSavedTokens"))
                {
                    string[] lines = File.ReadAllLines("PMProSavedTokens");

                    for (int i = 0; i < lines.Length; i++)
                    {
                        var line = lines[i];

                        if (!string.IsNullOrEmpty(line))
                        {
                            // Each line holds user name, workstation and token, joined by a single
                            // separator character. For example, the line "user1<sep>PC1<sep>xyz"
                            // gives UserName "user1", Workstation "PC1" and Token "xyz". Empty
                            // lines, and lines that split into more or fewer than three fields,
                            // are skipped.
                            var strings = line.Split('ÿ');

                            if (strings.Length == 3)
                            {
                                pmToken = new PMProToken();

                                pmToken.UserName = strings[0];
                                pmToken.Token = strings[2];
                                pmToken.Workstation = strings[1];

                                result.Add(pmToken);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Read errors are logged at debug level only. Tokens added before the failure are
                // still returned.
                LogManager.LogDebug(ex);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets the local account password on the instance.
        /// </summary>
        public static string GetPassword(CredentialsConnection connection)
        {
            try
            {
                // Uses the same connection fields as GetAccountName, plus the account ID, to
                // address one account's password.
                var client = new RestClient(BusinessHelper.AddPortToHost(connection.PMProWebUrl, connection.PMProPort));

                var request = GetPasswordRequest(connection.PMProResourceID, connection.PMProAccountID, connection.PMProAuthToken);

                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    LogManager.LogSilentError(response.ErrorException);
                    return null;
                }

                // The password comes back as plain text inside the JSON details object and is
                // returned to the caller unchanged.
                var passwordResponse = JsonConvert.DeserializeObject<PMProPasswordResponse>(response.Content);

                var operation = passwordResponse.Operation;

                if (operation == null)
                {
                    return null;
                }

                // A non-success status is logged and shown to the user, exactly as in the other
                // fetch methods.
                if (passwordResponse.Operation.Result.Status != "SUCCESS")
                {
                    LogManager.LogSilentError(passwordResponse.Operation.Result.Message);
                    UIService.ShowErrorMessage(passwordResponse.Operation.Result.Message);
                    return null;
                }

                return passwordResponse.Operation.Details.Password;
            }
            catch (Exception ex)
            {
                // Any exception, including a parse failure, is logged silently and leads to the
                // null return below.
                LogManager.LogSilentError(ex);
            }

            return null;
        }

        /// <summary>
        /// Gets the API request to get the account password.
        /// </summary>
        public static RestRequest GetPasswordRequest(string resourceID, string accountID, string authToken)
        {
            RestRequest request = new RestRequest(Method.GET);
            // RestSharp replaces the {ResourceId} and {AccountId} placeholders with the UrlSegment
            // parameters of the same names. The token is sent as a header, not in the URL.
            request.Resource = "/api/v1/resources/{ResourceId}/account/{AccountId}/password";
            request.AddParameter("ResourceId", resourceID, ParameterType.UrlSegment);
            request.AddParameter("AccountId", accountID, ParameterType.UrlSegment);
            request.AddParameter("AuthToken", authToken, ParameterType.HttpHeader);
            request.AddParameter("ApplicationName", ApplicationService.ApplicationName, ParameterType.UrlSegment);

            return request;
        }

        /// <summary>
        /// Builds a list with the token that exactly matches savedToken first (ordinal,
        /// case-sensitive, unlike the other lookups), then one token per user name not yet present.
        /// Example: settings hold A for u1, B for u2 and C for u1, and savedToken is "C". The
        /// result starts as [C]. A is then skipped because u1 is already present, B is added, and C
        /// is skipped, giving [C, B].
        /// </summary>
        public static PMProToken[] GetPMProTokenComboArray(string savedToken)
        {
            List<PMProToken> result = new List<PMProToken>();

            PMProToken[] tkns = DataSourceService.UserSettings.PMProTokenArray;

            for (int i = 0; i < tkns.Length; i++)
            {
                PMProToken token = tkns[i];

                // Only the first exact match is taken; an empty or unknown savedToken leaves the
                // list empty before the merge.
                if (token.Token == savedToken)
                {
                    result.Add(token);

                    break;
                }
            }

            // Both sources are merged through AddTokens, which keeps the first token seen for each
            // user name.
            AddTokens(result, PMProTokenArray);

            AddTokens(result, DataSourceService.UserSettings.PMProTokenArray);

            return result.ToArray();
        }

        /// <summary>
        /// Gets the API request to get account details.
        /// </summary>
        public static RestRequest GetResourceAccountDetailsRequest(string resourceID, string accountID, string authToken)
        {
            RestRequest request = new RestRequest(Method.GET);
            // The path needs only the two ID segments; the token travels in the AuthToken header.
            request.Resource = "/api/v1/resources/{ResourceId}/account/{AccountId}";

            request.AddParameter("ResourceId", resourceID, ParameterType.UrlSegment);
            request.AddParameter("AccountId", accountID, ParameterType.UrlSegment);
            request.AddParameter("AuthToken", authToken, ParameterType.HttpHeader);

            return request;
        }

        /// <summary>
        /// Gets the API request to get account list.
        /// </summary>
        public static RestRequest GetResourceAccountListRequest(string resourceID, string authToken)
        {
            RestRequest request = new RestRequest(Method.GET);
            // Lists every account under one resource, so only the resource ID segment and the
            // token are needed.
            request.Resource = "/api/v1/resources/{ResourceId}/accounts";

            request.AddParameter("ResourceId", resourceID, ParameterType.UrlSegment);
            request.AddParameter("AuthToken", authToken, ParameterType.HttpHeader);

            return request;
        }

        /// <summary>
        /// Gets the resource name on the instance.
        /// </summary>
        public static string GetResourceName(CredentialsConnection connection)
        {
            try
            {
                // Fetches the whole resource list and picks the matching entry locally, since the
                // request carries no resource ID.
                var client = new RestClient(BusinessHelper.AddPortToHost(connection.PMProWebUrl, connection.PMProPort));

                var request = GetResourcesRequest(connection.PMProAuthToken);

                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    LogManager.LogSilentError(response.ErrorException);
                    return string.Empty;
                }

                var resourceList = JsonConvert.DeserializeObject<PMProResourcesResponse>(response.Content);

                var operation = resourceList.Operation;
                if (operation == null)
                {
                    return string.Empty;
                }

                if (resourceList.Operation.Result.Status != "SUCCESS")
                {
                    LogManager.LogSilentError(resourceList.Operation.Result.Message);
                    UIService.ShowErrorMessage(resourceList.Operation.Result.Message);
                    return string.Empty;
                }

                if (resourceList.Operation.Details == null)
                {
                    return string.Empty;
                }

                var resources = resourceList.Operation.Details;

                for (int i = 0; i < resources.Length; i++)
                {
                    var resource = resources[i];

                    // Resource IDs are compared with ordinal, case-sensitive equality, and the
                    // first match wins.
                    if (connection.PMProResourceID == resource.ResourceID)
                    {
                        if (string.IsNullOrEmpty(resource.ResourceDescription))
                        {
                            return resource.ResourceName;
                        }
                        else
                        {
                            // A description is appended in parentheses. For example, name "DB01"
                            // with description "prod" gives "DB01 (prod)"; with an empty or null
                            // description the result is just "DB01".
                            return resource.ResourceName + " (" + resource.ResourceDescription + ")";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the list of all resources on the instance.
        /// </summary>
        public static KeyValuePair<string, string>[] GetResources(string host, string authToken)
        {

            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();

            try
            {
                var client = new RestClient(host);

                var request = GetResourcesRequest(authToken);

                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    LogManager.LogSilentError(response.ErrorException);
                    return result.ToArray();
                }

                var resourceList = JsonConvert.DeserializeObject<PMProResourcesResponse>(response.Content);

                var operation = resourceList.Operation;
                if (operation == null)
                {
                    return result.ToArray();
                }

                if (resourceList.Operation.Result.Status != "SUCCESS")
                {
                    LogManager.LogSilentError(resourceList.Operation.Result.Message);
                    UIService.ShowErrorMessage(resourceList.Operation.Result.Message);

                    return result.ToArray();
                }

                if (resourceList.Operation.Details == null)
                {
                    return result.ToArray();
                }

                var resources = resourceList.Operation.Details;

                // Each pair holds the resource ID and the same display text that GetResourceName
                // builds, in server order.
                for (int i = 0; i < resources.Length; i++)
                {
                    var resource = resources[i];

                    string resourceDiplay;

                    if (string.IsNullOrEmpty(resource.ResourceDescription))
                    {
                        resourceDiplay = resource.ResourceName;
                    }
                    else
                    {
                        resourceDiplay = resource.ResourceName + " (" + resource.ResourceDescription + ")";
                    }


                    result.Add(new KeyValuePair<string, string>(resource.ResourceID, resourceDiplay));
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets the API request to get resource list.
        /// </summary>
        public static RestRequest GetResourcesRequest(string authToken)
        {
            RestRequest request = new RestRequest(Method.GET);
            request.Resource = "/api/v1/resources";
            // The resource list needs only the token header; there are no ID segments.
            request.AddParameter("AuthToken", authToken, ParameterType.HttpHeader);

            return request;
        }

        /// <summary>
        /// Looks up the owner of a token among the settings tokens and then the file tokens,
        /// comparing in upper case, so "abc" matches "ABC". The first match's user name is
        /// returned, or an empty string when nothing matches.
        /// </summary>
        public static string GetSavedUsernameForToken(string token)
        {
            var tokens = GetAllLocalTokens();

            for (int i = 0; i < tokens.Length; i++)
            {
                var tk = tokens[i];

                if (tk.Token.ToUpper() == token.ToUpper())
                {
                    return tk.UserName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks only the tokens in user settings, not the saved-token file, and compares them
        /// case-insensitively.
        /// </summary>
        public static bool IsAuthTokenAlreadyInSettings(string token)
        {
            var tokens = DataSourceService.UserSettings.PMProTokenArray;

            for (int i = 0; i < tokens.Length; i++)
            {
                var tk = tokens[i];

                if (tk.Token.ToUpper() == token.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps a stored token to one that settings currently hold. A token already in settings is
        /// returned as given. Otherwise the token's owner is found among all local tokens, and that
        /// user's settings token is returned. If the owner has none, the user is prompted for a new
        /// token. An unknown owner shows an error and returns null.
        /// </summary>
        public static string ResolveLocalToken(string storedToken)
        {
            if (!string.IsNullOrEmpty(storedToken))
            {
                PMProToken[] overallTokens = PMProTokenArray;

                for (int i = 0; i < overallTokens.Length; i++)
                {
                    PMProToken pmProToken = overallTokens[i];

                    // A settings match returns the caller's string, keeping its original casing,
                    // rather than the stored copy.
                    if (pmProToken.Token.ToUpper() == storedToken.ToUpper())
                    {
                        return storedToken;
                    }
                }

                string userName = string.Empty;
                // This search includes the file tokens, so a token known only from the file can
                // still be traced to a user name.
                PMProToken[] tokens = GetAllLocalTokens();

                // seek for the user connected to given token
                for (int i = 0; i < tokens.Length; i++)
                {
                    PMProToken pmProToken = tokens[i];

                    if (pmProToken.Token.ToUpper() == storedToken.ToUpper())
                    {
                        userName = pmProToken.UserName;
                        break;
                    }
                }

                // A token with no known owner ends with an error message and null, without
                // prompting.
                if (string.IsNullOrEmpty(userName))
                {
                    UIService.ShowErrorMessage("There are no current users connected to the tokens.");
                    return null;
                }

                tokens = PMProManager.PMProTokenArray;

                for (int i = 0; i < tokens.Length; i++)
                {
                    PMProToken pmProToken = tokens[i];

                    // User names are compared case-insensitively. For example, stored token "abc"
                    // found only in the file for "User1", with settings holding token "def" for
                    // "user1", resolves to "def".
                    if (pmProToken.UserName.ToUpper() == userName.ToUpper())
                    {
                        return pmProToken.Token;
                    }
                }

                // The prompt returns null if the user cancels, so callers must handle null on this
                // path as well.
                return AskForNewAuthToken(storedToken);
            }

            // A null or empty storedToken returns null without showing any message.
            return null;
        }

        /// <summary>
        /// Appends each token from `from` whose user name is not yet in `to`, comparing names with
        /// ordinal, case-sensitive equality. Because `to` already contains tokens added earlier in
        /// the same call, duplicates within `from` also reduce to their first occurrence. Every
        /// addition scans all of `to`, so the cost grows with the product of the two list sizes.
        /// </summary>
        static void AddTokens(ICollection<PMProToken> to, IEnumerable<PMProToken> from)
        {
            foreach (PMProToken newToken in from)
            {
                bool bFoundUser = false;

                foreach (PMProToken existing in to)
                {
                    if (newToken.UserName == existing.UserName)
                    {
                        bFoundUser = true;
                    }
                }

                if (!bFoundUser)
                {
                    to.Add(newToken);
                }
            }
        }
    }
}
