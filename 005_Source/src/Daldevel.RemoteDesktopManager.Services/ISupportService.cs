using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ISupportService
    {
        bool IsSupported(ConnectionTypeDescriptor descriptor);

        bool IsSupported(Business.VPNTypeDescriptors.VPNTypeDescriptor descriptor);
    }
}
