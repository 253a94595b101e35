/*
 * Builds and runs small pieces of web logic for connections: it trims URLs down to their host,
 * builds JavaScript that fills login fields on Google, OneDrive and custom pages and runs it in an
 * Android WebView, puts credentials into a URL, and makes HTTP requests with HttpWebRequest. The
 * fill methods and GetItemLoginJavascript escape every value with the same backslash-then-quote
 * order before placing it in a single-quoted JavaScript literal. ReadBytesFromWebIfModifiedSince
 * depends on WebResponseGetResponseFromUrl to turn protocol errors such as 304 back into
 * responses, so it can branch on the status code. No state is shared between calls.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System.Web;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class WebBrowserManager
    {
        public static string ExtractUrl(string url)
        {
            if (String.IsNullOrEmpty(url))
            {
                return url;
            }

            if (url.StartsWith("https://") || url.StartsWith("http://"))
            {
                url = url.Substring(7);
            }

            if (url.Contains("/"))
            {
                return url.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            }

            return url;
        }

        public static void ExecuteFillGoogleApiUsername(Android.Webkit.WebView webview, string username, bool autoSubmit)
        {
            // Fills the field with id 'identifierId'. When autoSubmit is set, it also submits the
            // page's first form in the same script.
            var script = "document.getElementById('identifierId').value='" + EscapeJavascriptString(username) + "';";
            if (autoSubmit) { script += "document.forms[0].submit()"; }
            webview.EvaluateJavascript(script, null);
        }

        public static void ExecuteFillGoogleApiPassword(Android.Webkit.WebView webview, string password, bool autoSubmit)
        {
            var script = "document.getElementsByName('Passwd')[0].value='" + EscapeJavascriptString(password) + "';";
            if (autoSubmit) { script += "document.forms[0].submit();"; }
            webview.EvaluateJavascript(script, null);
        }

        public static void ExecuteFillOneDriveApiUsername(Android.Webkit.WebView webview, string username)
        {
            // Only fills the field with id 'i0116'. Unlike the Google variants, this method never
            // submits the form.
            var script = "document.getElementById('i0116').value='" + EscapeJavascriptString(username) + "';";
            webview.EvaluateJavascript(script, null);
        }

        public static void ExecuteFillOneDriveApiPassword(Android.Webkit.WebView webview, string password)
        {
            var script = "document.getElementById('i0118').value='" + EscapeJavascriptString(password) + "';";
            webview.EvaluateJavascript(script, null);
        }

        /// <summary>
        /// Makes a value safe to use inside a single-quoted JavaScript literal. Backslashes must be
        /// doubled before quotes are escaped, or the backslash added before a quote would be
        /// doubled as well. For example, O'Ne\il becomes O\'Ne\\il. A null or empty value is
        /// returned unchanged.
        /// </summary>
        private static string EscapeJavascriptString(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }

            return value.Replace(@"\", @"\\").Replace("'", @"\'");
        }

        /// <summary>
        /// Returns one JavaScript assignment statement, or an empty string when controlId or value
        /// is empty or when any exception is thrown. The check for "USERNAME" and "USERPASSWORD"
        /// ignores case; those two select the form's 'username' or 'password' element through
        /// formId. Any other controlId is looked up by name among the elements with tag
        /// controlType. The inputType parameter does not appear in any output.
        /// </summary>
        public static string GetItemLoginJavascript(string controlId, string value, string formId, string inputType, string controlType)
        {
            try
            {
                if (String.IsNullOrEmpty(controlId) || String.IsNullOrEmpty(value))
                {
                    return String.Empty;
                }

                // Variables are expanded before escaping, so quotes and backslashes in the
                // expanded text are escaped as well.
                value = VariableManager.ExpandVariables(value);
                value = value.Replace(@"\", @"\\");
                value = value.Replace("'", @"\'");

                // use form id
                if (controlId.ToUpper() == "USERNAME")
                {
                    return String.Format("document.getElementById('{1}').elements.namedItem('username').value = '{0}';", value, formId);
                }
                else if (controlId.ToUpper() == "USERPASSWORD")
                {
                    return String.Format("document.getElementById('{1}').elements.namedItem('password').value = '{0}';", value, formId);
                }

                // Only placeholders 0 to 2 appear in this format string, so formId is passed but
                // not used in this branch.
                return String.Format("document.getElementsByTagName('{2}').namedItem('{0}').value = '{1}';", controlId, value, controlType, formId);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return String.Empty;
            }
        }

        public static string InsertBasicAuthentication(string url, string userName, string domain, string password, bool urlEncode)
        {
            if (String.IsNullOrEmpty(userName) || String.IsNullOrEmpty(password))
            {
                return url;
            }

            Uri uri = new Uri(url);
            string urlModified;

            if (urlEncode || !String.IsNullOrEmpty(domain))
            {
                if (String.IsNullOrEmpty(domain))
                {
                    urlModified = $"{uri.Scheme}://{HttpUtility.UrlEncode(userName)}:{(HttpUtility.UrlEncode(password))}@{uri.Host}";
                }
                else
                {
                    if (!String.IsNullOrEmpty(domain))
                    {
                        userName = domain + @"\" + userName;
                    }
                    urlModified = $"{uri.Scheme}://{HttpUtility.UrlEncode(userName)}:{HttpUtility.UrlEncode(password)}@{uri.Host}";
                }
            }
            else
            {
                // Without encoding, credentials are placed in the URL exactly as given, so any
                // ':', '@' or '/' in them changes how the URL is parsed.
                urlModified = $"{uri.Scheme}://{userName}:{password}@{uri.Host}";
            }

            if (!uri.IsDefaultPort)
            {
                urlModified = urlModified + ":" + uri.Port.ToString();
            }

            urlModified = urlModified + uri.PathAndQuery;

            return urlModified;
        }

        /// <summary>
        /// If ProcessStatus allows it and the connection has meta information, opens a temporary
        /// web browser connection at the server's home page URL. It reuses the source connection's
        /// ID and name and allows multiple check-outs.
        /// </summary>
        public static void DoHomePageOpen(Connection currentConnection)
        {
            if (ConnectionStatusUIManager.ProcessStatus(currentConnection))
            {
                // This early return also skips adding the connection to the MRU list; the MRU add
                // still runs when ProcessStatus returns false.
                if (!currentConnection.HasMetaInformation)
                {
                    return;
                }

                Connection server = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.WebBrowser);
                server.Security.CheckOutMode = CheckOutMode.Multi;
                server.ID = currentConnection.ID;
                server.ConnectionType = ConnectionType.WebBrowser;
                server.Name = currentConnection.Name;
                server.WebBrowserUrl = VariableManager.ReplaceVariables(currentConnection.MetaInformation.ServerHomePageUrl, currentConnection, false);
                server.ConnectionSubType = currentConnection.DataEntry.BrowserApplication.ToString();
                server.WebBrowserApplication = WebBrowserApplication.Default;
                ConnectionManager.OpenConnection(server);
            }
            MRUConnectionManager.Add(currentConnection);
        }

        /// <summary>
        /// Sends a HEAD request so that only the headers are fetched. Returns 0 for an empty URL, a
        /// missing Content-Length, or a length that does not fit in an int, such as a file over 2
        /// GB. Returns -1 after logging any exception.
        /// </summary>
        public static int GetWebFileSize(string url)
        {
            if (String.IsNullOrEmpty(url))
            {
                return 0;
            }
            try
            {
                var fileSizeRequest = WebRequest.Create(url);
                fileSizeRequest.Method = "HEAD";

                using (var webResponse = fileSizeRequest.GetResponse())
                {
                    var fileSize = webResponse.Headers.Get("Content-Length");
                    if (int.TryParse(fileSize, out int size))
                    {
                        return size;
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return  -1;
            }
        }

        /// <summary>
        /// Returns null for an empty URL, when no response is received, and for 304, 503 or any
        /// status other than 200. A 200 returns the body bytes and the Last-Modified value. Pass
        /// DateTime.MinValue to send no If-Modified-Since header. WebExceptions that are not
        /// protocol errors are thrown to the caller.
        /// </summary>
        public static ModifiedSinceResponse ReadBytesFromWebIfModifiedSince(string url, DateTime lastModifiedUtc)
        {
            ModifiedSinceResponse result = null;
            if (String.IsNullOrEmpty(url))
            {
                return null;
            }

            LogManager.LogDebug("WebBrowserManager:" + url, DebugLevel.Debug);
            using (var webResponse = WebResponseGetResponseFromUrl(url, lastModifiedUtc))
            {
                if (webResponse == null)
                {
                    return result;
                }

                if (webResponse.StatusCode == HttpStatusCode.NotModified)
                {
                    return result;
                }
                else if (webResponse.StatusCode == HttpStatusCode.OK)
                {
                    result = new ModifiedSinceResponse();
                    result.StatusCode = webResponse.StatusCode;
                }
                else if (webResponse.StatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    return result;
                }
                else
                {
                    return result;
                }

                result.LastModified = webResponse.LastModified;
                using (var responseStream = webResponse.GetResponseStream())
                using (var userdLatestFormCsvFile = new MemoryStream())
                {
                    StreamUtils.Copy(responseStream, userdLatestFormCsvFile);
                    result.ByteArray = userdLatestFormCsvFile.ToArray();
                }

                return result;
            }
        }

        /// <summary>
        /// Reads the whole body as text using StreamReader's default UTF-8 detection. Request
        /// failures are thrown to the caller, not logged.
        /// </summary>
        public static string ReadFileContentFromWeb(string filenameUrl)
        {
            if (String.IsNullOrEmpty(filenameUrl))
            {
                return null;
            }

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(filenameUrl));
            httpWebRequest.KeepAlive = true;
            using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                using (Stream stream = httpWebResponse.GetResponseStream())
                {
                    if (stream != null)
                    {
                        using (StreamReader streamReader = new StreamReader(stream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the body into memory so the response can be closed. The position is reset to 0 so
        /// the caller can read from the start, and the caller owns and must dispose the returned
        /// stream.
        /// </summary>
        public static Stream ReadFileStreamFromWeb(string filenameUrl)
        {
            if (String.IsNullOrEmpty(filenameUrl))
            {
                return null;
            }

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(filenameUrl));
            httpWebRequest.KeepAlive = true;
            using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                using (Stream stream = httpWebResponse.GetResponseStream())
                {
                    if (stream != null)
                    {
                        MemoryStream memoryStream = new MemoryStream();
                        StreamUtils.Copy(stream, memoryStream);
                        memoryStream.Position = 0L;
                        return memoryStream;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Posts content as UTF-8 CSV. ContentLength is the byte count, not the character count, so
        /// multi-byte characters are counted correctly.
        /// </summary>
        public static HttpWebResponse SaveFileStreamToWeb(string url, string content)
        {
            byte[] data = null;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));
            data = Encoding.UTF8.GetBytes(content);
            request.Method = "POST";
            request.ContentLength = data.Length;
            request.ContentType = "text/csv; charset=utf-8";

            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }

            using (var response = (HttpWebResponse)request.GetResponse())
            {
                return response;
            }
        }

        /// <summary>
        /// Applies a 5-second timeout and sets If-Modified-Since only when a real time is given.
        /// </summary>
        private static HttpWebResponse WebResponseGetResponseFromUrl(string url, DateTime lastModifiedUtc)
        {
            if (String.IsNullOrEmpty(url))
            {
                return null;
            }

            try
            {
                LogManager.LogDebug("WebBrowserManager:" + url, DebugLevel.Debug);
                var webRequest = (HttpWebRequest)WebRequest.Create(new Uri(url));
                if (lastModifiedUtc != DateTime.MinValue)
                {
                    webRequest.IfModifiedSince = lastModifiedUtc;
                }

                webRequest.Timeout = 5000;

                return (HttpWebResponse)webRequest.GetResponse();
            }
            catch (WebException wex)
            {
                // HttpWebRequest throws for non-success statuses, 304 included, so the response
                // attached to a protocol error is returned to let the caller inspect its status
                // code. Other WebExceptions are thrown again, while non-web exceptions are logged
                // and turned into null.
                if (wex.Status == WebExceptionStatus.ProtocolError)
                {
                    return (HttpWebResponse)wex.Response;
                }

                throw;
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return null;
            }
        }
    }
}
