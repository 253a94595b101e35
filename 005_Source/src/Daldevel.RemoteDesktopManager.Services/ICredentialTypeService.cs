using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ICredentialTypeService
    {
        CredentialResolverConnectionTypeDescriptor[] Descriptors { get; }
    }
}
