using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Tells which entry types and VPN types this application supports (see <see cref="SupportManager"/>).
    /// </summary>
    public class SupportService : ISupportService
    {
        public string ServiceName => nameof(SupportService);

        public bool IsSupported(ConnectionTypeDescriptor descriptor)
        {
            return SupportManager.IsSupported(descriptor);
        }

        public bool IsSupported(VPNTypeDescriptor descriptor)
        {
            return SupportManager.IsSupported(descriptor);
        }
    }
}
