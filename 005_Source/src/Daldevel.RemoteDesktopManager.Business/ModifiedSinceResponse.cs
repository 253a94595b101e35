using System;
using System.Net;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The answer to a download made only if the file changed since a date.
    /// </summary>
    public class ModifiedSinceResponse
    {
        /// <summary>
        /// The content received as text (UTF-8), or null when nothing was received.
        /// </summary>
        public string Body
        {
            get { return this.ByteArray == null ? null : Encoding.UTF8.GetString(this.ByteArray); }
        }

        public byte[] ByteArray { get; set; }

        public DateTime LastModified { get; set; }

        public HttpStatusCode StatusCode { get; set; }
    }
}
