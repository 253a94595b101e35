using System.Threading;
using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class WebDavHelper
    {
        /// <summary>
        /// Creates the WebDAV client the helper connects with and hands its events to the helper.
        /// </summary>
        public WebDavHelper()
        {
            _web = new WebDavClient();
            _signal = new AutoResetEvent(false);
            _web.Connected += HandleClientUploadCompleted;
            _web.Disconnected += HandleClientDisconnected;
        }
    }
}
