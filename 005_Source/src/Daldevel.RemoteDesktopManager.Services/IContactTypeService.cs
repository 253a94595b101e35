using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IContactTypeService : IBaseConnectionTypeService<ContactConnectionType, ContactTypeDescriptor>
    {
        new ContactTypeDescriptor[] Descriptors { get; }
    }
}
