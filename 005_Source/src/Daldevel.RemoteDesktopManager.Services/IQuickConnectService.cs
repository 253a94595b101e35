using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IQuickConnectService
    {
        bool QuickConnect(QuickConnectParameter parameter);
    }
}
