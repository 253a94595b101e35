namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IVPNService : IBaseConnectionTypeService<VPNApplication, Business.VPNTypeDescriptors.VPNTypeDescriptor>
    {
    }
}
