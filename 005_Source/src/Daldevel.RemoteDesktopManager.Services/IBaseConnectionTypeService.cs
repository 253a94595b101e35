using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// A connection type service as resolved by its generic service type (BaseConnectionTypeService.ResolveService).
    /// </summary>
    public interface IBaseConnectionTypeService
    {
        IConnectionTypeDescriptor[] Descriptors { get; }
    }
}
