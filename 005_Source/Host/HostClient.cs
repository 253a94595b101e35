using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Host
{
    /// <summary>
    /// The running client: Remote Desktop Manager, described by its own descriptor.
    /// </summary>
    public class HostClient : IBaseClient
    {
        public ApplicationDescriptor ApplicationDescriptor { get; } = new RemoteDesktopManagerDescriptor();

        public void Shutdown()
        {
        }
    }
}
