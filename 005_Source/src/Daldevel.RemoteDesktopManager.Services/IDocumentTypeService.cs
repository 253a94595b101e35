using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IDocumentTypeService : IBaseConnectionTypeService<DocumentConnectionType, DocumentTypeDescriptor>
    {
    }
}
