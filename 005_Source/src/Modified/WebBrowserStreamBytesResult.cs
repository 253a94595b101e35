/*
 * Pairs a byte array with the HttpWebResponse it came from, holding both as settable properties
 * that either constructor or the setters can fill.
 */
using System.Net;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class WebBrowserStreamBytesResult
    {
        private byte[] _byteArray;
        private HttpWebResponse _httpResponse;

        /// <summary>
        /// Leaves both properties null until they are assigned.
        /// </summary>
        public WebBrowserStreamBytesResult() { }

        /// <summary>
        /// Stores both references as given, without checking either for null.
        /// </summary>
        public WebBrowserStreamBytesResult(byte[] byteArray, HttpWebResponse httpResponse)
        {
            ByteArray = byteArray;
            HttpResponse = httpResponse;
        }

        public byte[] ByteArray
        {
            get { return _byteArray; }
            set { this._byteArray = value; }
        }

        public HttpWebResponse HttpResponse
        {
            get { return _httpResponse; }
            set { this._httpResponse = value; }
        }
    }
}
