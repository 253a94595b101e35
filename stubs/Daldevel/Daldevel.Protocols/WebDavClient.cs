// Stand-in for the maker's native protocols library (not available): a WebDAV client over plain HTTP requests.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Daldevel.Protocols
{
    /// <summary>
    /// A WebDAV client: PROPFIND to connect and list, GET to download, PUT to upload.
    /// </summary>
    public class WebDavClient : DaldevelProtocolsClient
    {
        private static readonly XNamespace Dav = "DAV:";

        public string ResourcePath { get; set; }

        public bool UseSsl { get; set; }

        /// <summary>
        /// Downloads the file into the buffer (as much of it as the buffer holds).
        /// </summary>
        public IntPtr Download(string remotePath, byte[] buffer)
        {
            return this.StartTransfer(ResultType.WebDavGet, () =>
            {
                using (var response = this.Send("GET", remotePath, null, null))
                using (var stream = response.GetResponseStream())
                {
                    var offset = 0;
                    int read;
                    while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                return null;
            });
        }

        /// <summary>
        /// Lists the files and folders of a folder.
        /// </summary>
        public IntPtr List(string remotePath)
        {
            return this.StartTransfer(ResultType.WebDavList, () =>
            {
                var folder = Uri.UnescapeDataString(this.GetUri(remotePath).AbsolutePath).TrimEnd('/');
                return this.PropFind(remotePath, "1")
                    .Where(i => i.Href.TrimEnd('/') != folder)
                    .Select(i => (IDaldevelProtocolsResultListItem)new DaldevelProtocolsResultListItem(i.Name, i.Size, i.LastModified))
                    .ToArray();
            });
        }

        public IntPtr Upload(byte[] data, string remotePath)
        {
            return this.StartTransfer(ResultType.WebDavUpload, () =>
            {
                using (this.Send("PUT", remotePath, null, data))
                {
                }

                return null;
            });
        }

        protected override void CloseSession()
        {
        }

        protected override string OpenSession()
        {
            var path = string.IsNullOrEmpty(this.ResourcePath) ? "/" : this.ResourcePath;
            this.PropFind(path, "0");
            return path;
        }

        private Uri GetUri(string path)
        {
            var builder = new UriBuilder(this.UseSsl ? Uri.UriSchemeHttps : Uri.UriSchemeHttp, this.Host);
            if (this.Port > 0)
            {
                builder.Port = this.Port;
            }

            builder.Path = string.IsNullOrEmpty(path) ? "/" : path;
            return builder.Uri;
        }

        private (string Href, string Name, long Size, DateTime? LastModified)[] PropFind(string path, string depth)
        {
            var body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><propfind xmlns=\"DAV:\"><allprop/></propfind>");
            using (var response = this.Send("PROPFIND", path, depth, body))
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                var xml = XDocument.Parse(reader.ReadToEnd());
                return xml.Descendants(Dav + "response").Select(r =>
                {
                    var href = Uri.UnescapeDataString((string)r.Element(Dav + "href") ?? string.Empty);
                    var href2 = Uri.TryCreate(href, UriKind.Absolute, out var absolute) ? absolute.AbsolutePath : href;
                    var prop = r.Descendants(Dav + "prop").FirstOrDefault();
                    long.TryParse((string)prop?.Element(Dav + "getcontentlength"), out var size);
                    DateTime? modified = DateTime.TryParse((string)prop?.Element(Dav + "getlastmodified"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var date) ? date : (DateTime?)null;
                    return (href2, href2.TrimEnd('/').Split('/').Last(), size, modified);
                }).ToArray();
            }
        }

        private HttpWebResponse Send(string method, string path, string depth, byte[] body)
        {
            var uri = this.GetUri(path);
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            // A new connection each time: a kept-alive one sometimes left the next request waiting past the session's 1.3 s.
            request.KeepAlive = false;
            request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => this.IsCertificateAccepted(certificate, errors);
            if (!string.IsNullOrEmpty(this.User))
            {
                request.Credentials = new NetworkCredential(this.User, this.GetSecret(this.Password, false, false));
                request.PreAuthenticate = true;
            }

            if (this.ProxyType == ProxyType.Http || this.ProxyType == ProxyType.HTTP1_1)
            {
                request.Proxy = new WebProxy(this.ProxyHost, this.ProxyPort)
                {
                    Credentials = string.IsNullOrEmpty(this.ProxyUser) ? null : new NetworkCredential(this.ProxyUser, this.GetSecret(this.ProxyPassword, false, true))
                };
            }

            if (depth != null)
            {
                request.Headers["Depth"] = depth;
                request.ContentType = "application/xml; charset=utf-8";
            }

            this.WriteLog(LogType.Command, method + " " + uri);
            if (body != null)
            {
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }

            var response = (HttpWebResponse)request.GetResponse();
            this.WriteLog(LogType.Reply, (int)response.StatusCode + " " + response.StatusDescription);
            return response;
        }
    }
}
