/*
 * Exposes the current security provider and the provider array from the SecurityProviderManager
 * type. Each read goes to the manager, so nothing is cached in this class.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class SecurityProviderService : ISecurityProviderService
    {
        public string ServiceName => k.a(11026);

        public ISecurityProvider Provider
        {
            get { return SecurityProviderManager.Provider; }
        }

        public ISecurityProvider[] Providers
        {
            get { return SecurityProviderManager.Providers; }
        }
    }
}
