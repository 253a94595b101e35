// Stand-in for the Dropbox .NET SDK (Dropbox.Api is not served here): its calls, made over HTTP to the address that
// DropboxClient.BaseAddress sets (a loopback replacement of Dropbox in the tests).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dropbox.Api
{
    /// <summary>
    /// Calls the routes of Dropbox's API v2 with a user's access token, in the background. A route error (HTTP 409)
    /// fails with an ApiException of the route's error type; anything else (no address, no answer, a refused token)
    /// with the WebException of the request.
    /// </summary>
    internal sealed class DropboxTransport
    {
        private readonly string accessToken;

        public DropboxTransport(string accessToken)
        {
            this.accessToken = accessToken;
        }

        /// <summary>
        /// Calls a route: an RPC route takes its argument as the body, a content route in the Dropbox-API-Arg header,
        /// with the content as the body. Returns the answer's metadata and its content.
        /// </summary>
        public Task<(JObject Result, byte[] Content)> Call<TError>(string route, JObject argument, bool isContentRoute, byte[] content = null)
            where TError : new()
        {
            return Task.Run(() =>
            {
                if (DropboxClient.BaseAddress == null)
                {
                    throw new WebException("Dropbox can't be reached: no address is set", WebExceptionStatus.NameResolutionFailure);
                }

                var request = (HttpWebRequest)WebRequest.Create(new Uri(DropboxClient.BaseAddress, "2/" + route));
                request.Method = "POST";
                request.Headers["Authorization"] = "Bearer " + this.accessToken;
                if (isContentRoute)
                {
                    request.Headers["Dropbox-API-Arg"] = argument.ToString(Formatting.None);
                    request.ContentType = "application/octet-stream";
                }
                else if (argument != null)
                {
                    content = Encoding.UTF8.GetBytes(argument.ToString(Formatting.None));
                    request.ContentType = "application/json";
                }

                request.ContentLength = content?.Length ?? 0;
                if (content != null)
                {
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(content, 0, content.Length);
                    }
                }

                try
                {
                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        var body = ReadAll(response);
                        var result = response.Headers["Dropbox-API-Result"] ?? (response.ContentType.StartsWith("application/json") ? Encoding.UTF8.GetString(body) : null);
                        return (result == null ? null : JObject.Parse(result), body);
                    }
                }
                catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == (HttpStatusCode)409)
                {
                    var error = JObject.Parse(Encoding.UTF8.GetString(ReadAll(ex.Response)));
                    throw new ApiException<TError>(new TError(), (string)error["error_summary"]);
                }
            });
        }

        private static byte[] ReadAll(WebResponse response)
        {
            using (var stream = response.GetResponseStream())
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
