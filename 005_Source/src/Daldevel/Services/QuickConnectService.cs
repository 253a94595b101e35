/*
 * Passes a quick-connect parameter object to QuickConnectManager and returns its boolean result
 * unchanged; the class keeps no state.
 */
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class QuickConnectService : IQuickConnectService
    {
        public string ServiceName => k.a(10477);

        public bool QuickConnect(QuickConnectParameter parameter)
        {
            return QuickConnectManager.QuickConnect(parameter);
        }
    }
}
