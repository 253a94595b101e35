/*
 * Implements IAutoOpenService by handing Process straight to the static AutoOpenManager and keeps
 * no state.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class AutoOpenService : IAutoOpenService, IService
    {
        public string ServiceName => "AutoOpenService";

        public void Process()
        {
            AutoOpenManager.Process();
        }
    }
}
