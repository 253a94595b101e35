/*
 * Signs a user in against an OpenID Connect authority with the authorization code flow and PKCE,
 * and also trades refresh tokens or a username and password for tokens. Authenticate, RefreshToken
 * and ApplicationPasswordToken each first read the token and authorize endpoints from the
 * authority's discovery document. Authenticate tries a silent sign-in by replaying the Android
 * WebView cookies for the authorize endpoint through an HttpClient. It falls back to the context's
 * browser dialog when there are no cookies, a prompt is forced, or the request does not end on the
 * redirect URI. Both paths end in ProcessResponse, which redeems the code with the verifier that
 * produced the challenge.
 */
using Android.Webkit;
using Daldevel.IdentityModel;
using Daldevel.RemoteDesktopManager.Managers;
using IdentityModel;
using IdentityModel.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
    public class WebAuthentication
    {
        /// <summary>
        /// Source of the authority, client id, redirect URI, scopes, proxy, browser and ForcePrompt
        /// flag that every request here reads.
        /// </summary>
        readonly DaldevelAuthenticationContext _ctx;
        public WebAuthentication(IdentityModel.DaldevelAuthenticationContext context)
        {
            _ctx = context;
        }

        public IdentityModel.DaldevelAuthenticationContext AuthenticationContext
        {
            get
            {
                return _ctx;
            }
        }

        /// <summary>
        /// Returns null when there is no browser, the dialog is not closed with Ok, or the ID token
        /// does not parse; a failed discovery throws from GetEndpoints.
        /// </summary>
        public Daldevel.Cloud.ApiWrapper.DaldevelLoginCredentials Authenticate(string defaultUser, bool persistToken = true)
        {
            string url = null;
            string url2 = null;

            Endpoints endpoints = GetEndpoints();

            var cookies = GetCookies(endpoints.AuthorizeEndpoint);
            if (cookies.Count == 0 || AuthenticationContext.ForcePrompt)
            {
                return Login(endpoints, defaultUser, persistToken);
            }

            // The authorize URL carries only the SHA-256 hash of this verifier, so the same string
            // must reach ProcessResponse for the token endpoint to match them.
            string pkce = CreateCodeVerifier();

            url = CreateAuthorizeUrl(endpoints, pkce, defaultUser);

            using var client = GetHttpClient(cookies);
            var response = client.GetAsync(new Uri(url)).Result;
            // RequestUri of the final request message is where the client ended up, so a silent
            // sign-in shows here as the redirect URI carrying the code in its query.
            url2 = response.RequestMessage.RequestUri.ToString();

            // A login page or error instead of the redirect URI means the cookies no longer hold a
            // session, so the user is asked interactively.
            if (!response.IsSuccessStatusCode || !url2.Contains(AuthenticationContext.RedirectUri))
            {
                return Login(endpoints, defaultUser, persistToken);
            }

            return ProcessResponse(url2, endpoints, pkce, persistToken);
        }

        /// <summary>
        /// Returns the new refresh token first and the access token second; both are empty on an
        /// error response or any exception, so callers must test for empty strings.
        /// </summary>
        public (string, string) RefreshToken(string token)
        {
            Endpoints endpoints = GetEndpoints();

            using (var httpHandler = GetHttpClient())
            {
                try
                {
                    var refreshTokenResponse = httpHandler.RequestRefreshTokenAsync(new global::IdentityModel.Client.RefreshTokenRequest
                    {
                        Address = endpoints.TokenEndpoint,
                        ClientId = AuthenticationContext.ClientID,
                        ClientCredentialStyle = ClientCredentialStyle.PostBody,
                        RefreshToken = token,
                        Parameters = new Dictionary<string, string>()
                    }).Result;

                    if (!refreshTokenResponse.IsError)
                    {
                        return (refreshTokenResponse.RefreshToken, refreshTokenResponse.AccessToken);
                    }
                    else
                    {
                        return (string.Empty, string.Empty);
                    }
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e, false);
                    return (string.Empty, string.Empty);
                }
            }
        }

        /// <summary>
        /// Password grant that keeps only the access token; an error response or exception yields
        /// an empty string.
        /// </summary>
        public string ApplicationPasswordToken(string username, string password)
        {
            Endpoints endpoints = GetEndpoints();

            using (var httpHandler = GetHttpClient())
            {
                try
                {
                    var passwordTokenResponse = httpHandler.RequestPasswordTokenAsync(new global::IdentityModel.Client.PasswordTokenRequest
                    {
                        Address = endpoints.TokenEndpoint,
                        ClientId = AuthenticationContext.ClientID,
                        ClientCredentialStyle = ClientCredentialStyle.PostBody,
                        UserName = username,
                        Password = password,
                        Parameters = new Dictionary<string, string>()
                    }).Result;

                    if (!passwordTokenResponse.IsError)
                    {
                        return passwordTokenResponse.AccessToken;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e, false);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// A configured handler is passed only when a proxy or cookies are given; otherwise the
        /// client is built with its default handler.
        /// </summary>
        private HttpClient GetHttpClient(CookieContainer cookieContainer = null)
        {
            var useHandler = false;
            HttpClientHandler httpHandler = new HttpClientHandler();

            if (AuthenticationContext.WebProxy != null) // if we have a manually configured proxy, use it
            {
                httpHandler.Proxy = AuthenticationContext.WebProxy;
                useHandler = true;
                httpHandler.UseProxy = true;
            }

            if (cookieContainer != null)
            {
                httpHandler.CookieContainer = cookieContainer;
                useHandler = true;
            }

            return useHandler ? new HttpClient(httpHandler) : new HttpClient();
        }

        private string CreateCodeVerifier()
        {
            return CryptoRandom.CreateUniqueId();
        }

        private Endpoints GetEndpoints()
        {
            DiscoveryDocumentResponse disco = null;
            using var client = GetHttpClient();
            var parent = this;

            // Discovery runs on a pool task and the wait is capped at 30000 ms; a timeout, or an
            // exception inside the task, which WaitAny does not rethrow, leaves disco null and
            // ends in the configuration error below.
            Task authorize = Task.Run(() =>
            {
                disco = client.GetDiscoveryDocumentAsync(new DiscoveryDocumentRequest
                {
                    Address = parent.AuthenticationContext.Authority,
                    Policy = new DiscoveryPolicy()
                }).Result;
            });

            Task.WaitAny(new[] { authorize }, 30000);

            if (disco == null || disco.IsError)
            {
                throw new Exception(Resources.IdentityModel_OidConfigurationError);
            }

            return new Endpoints(disco);
        }

        private Daldevel.Cloud.ApiWrapper.DaldevelLoginCredentials ProcessResponse(string url, Endpoints endpoints, string pkce, bool persistToken = true)
        {
            // Parses the code from the query of the redirect URL captured by Authenticate or
            // Login.
            var currentResult = new AuthorizeResponse(url);

            DaldevelIdToken idToken;
            TokenResponse newToken;
            using var client = GetHttpClient();

            // The redirect URI must equal the one sent in the authorize URL, and CodeVerifier is
            // the plain verifier whose hash was sent as the challenge.
            var tokenRequest = new AuthorizationCodeTokenRequest
            {
                Address = endpoints.TokenEndpoint,
                ClientId = AuthenticationContext.ClientID,
                ClientCredentialStyle = ClientCredentialStyle.PostBody,
                Code = currentResult.Code,
                RedirectUri = AuthenticationContext.RedirectUri,
                CodeVerifier = pkce,
                Parameters = new Dictionary<string, string>()
            };

            newToken = client.RequestAuthorizationCodeTokenAsync(tokenRequest).Result;

            idToken = DaldevelIdToken.ParseIdentityToken(newToken.IdentityToken, AuthenticationContext.ClientID, endpoints);

            // A token that ParseIdentityToken rejects yields null, so no credentials are built and
            // no refresh token is saved.
            if (idToken == null)
            {
                return null;
            }

            if (persistToken)
            {
                // Stores the refresh token keyed by the user name claim so a later RefreshToken
                // call can reuse it.
                OptionManager.Options.AddLucidRefreshToken(idToken.GetClaim(Resources.UserName), newToken.RefreshToken);
            }
            return new Cloud.ApiWrapper.DaldevelLoginCredentials(idToken.GetClaim(Resources.UserName), newToken.AccessToken, newToken.RefreshToken, idToken.GetClaim(Resources.SerialNumber), AuthenticationContext);
        }

        private string CreateAuthorizeUrl(Endpoints endpoints, string pkce, string defaultUser)
        {
            string pkceChallenge;

            // S256 challenge: base64url of the SHA-256 hash of the verifier's UTF-8 bytes,
            // matching the S256 method parameter below.
            using (var sha256 = SHA256.Create())
            {
                pkceChallenge = Base64Url.Encode(sha256.ComputeHash(Encoding.UTF8.GetBytes(pkce)));
            }

            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                {Resources.ResponseType, Resources.ResponseTypeCode },
                {Resources.Nonce, CryptoRandom.CreateUniqueId()},
                {Resources.State, CryptoRandom.CreateUniqueId()},
                {Resources.CodeChallenge, pkceChallenge},
                {Resources.CodeChallengeMethod, Resources.S256},
                {Resources.ClientId, AuthenticationContext.ClientID},
                {Resources.Scope, string.Join(" ", AuthenticationContext.Scope)},
                {Resources.RedirectUri, AuthenticationContext.RedirectUri},
            };

            // The login hint is sent only when a default user is given, so an empty name adds no
            // parameter.
            if (!string.IsNullOrEmpty(defaultUser))
            {
                parameters.Add(Resources.LoginHint, defaultUser);
            }

            // prompt=login makes the authority ask again even with a live session; Authenticate
            // also skips the silent path in this case.
            if (AuthenticationContext.ForcePrompt)
            {
                parameters.Add(Resources.Prompt, OidcConstants.PromptModes.Login);
            }

            string computerName;
            // Any failure reading the machine name is swallowed and the host name parameter is
            // simply left out.
            try
            {
                computerName = Environment.MachineName;
                if (!string.IsNullOrEmpty(computerName))
                {
                    parameters.Add(Resources.HostName, computerName);
                }
            }
            catch (Exception)
            {
            }

            // The parameters are URL-encoded and appended as the query string of the authorize
            // endpoint.
            return new RequestUrl(endpoints.AuthorizeEndpoint).Create(parameters);
        }

        private Cloud.ApiWrapper.DaldevelLoginCredentials Login(Endpoints endpoints, string defaultUser, bool persistToken = true)
        {

            string pkce = CreateCodeVerifier();

            var url = CreateAuthorizeUrl(endpoints, pkce, defaultUser);

            var resultUrl = string.Empty;

            IDaldevelAuthenticationBrowser browser = AuthenticationContext.Browser;

            // Without a browser there is no interactive path, so the sign-in fails with null.
            if (browser is null)
            {
                return null;
            }

            // Keeps the first navigation that reaches the redirect URI and closes the dialog, so
            // the code never loads in the page; resultUrl is read only after ShowDialog returns.
            browser.OnNavigating += (sender, e) =>
            {
                if (e.ToString().Contains(AuthenticationContext.RedirectUri))
                {
                    resultUrl = e.ToString();
                    sender.Close();
                }
            };

            browser.Open(url);

            // Only an Ok result leads to redeeming the code; cancel or any other result returns
            // null.
            if (((Daldevel.Cloud.ApiWrapper.IAuthenticationDialog)browser).ShowDialog() == Daldevel.Cloud.ApiWrapper.BrowserDialog.Ok)
            {
                return ProcessResponse(resultUrl, endpoints, pkce, persistToken);
            }

            return null;
        }

        CookieContainer GetCookies(string url)
        {
            CookieContainer cs = new CookieContainer();


            // The Android CookieManager returns a header like "a=1; b=2", or null when there are
            // no cookies, which is treated as an empty string.
            var test = CookieManager.Instance.GetCookie(url);
            if (test is null)
            {
                test = "";
            }
            string[] CookieArray = test.Split(';');
            // CookieContainer.SetCookies expects a comma-separated list, so "a=1; b=2" becomes
            // "a=1, b=2".
            var atest = String.Join(",", CookieArray);

            cs.SetCookies(new Uri(url), atest);

            return cs;
        }
    }
}
