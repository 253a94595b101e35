using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Sets the shared password security providers up for a client of a server, from the configuration the server
    /// keeps.
    /// </summary>
    public static class SecurityProviderServiceExtensions
    {
        public static bool ConfigureClientSharedPasswordProvider(this ISecurityProviderService service, ISecurityProvider provider, IConnectionDataSource dataSource, SharedPasswordSecurityProviderConfiguration configuration, bool interactive)
        {
            return Configure(provider, dataSource, configuration);
        }

        public static bool ConfigureClientSharedPasswordProviderLegacy(this ISecurityProviderService service, ISecurityProvider provider, IConnectionDataSource dataSource, SharedPasswordSecurityProviderConfigurationLegacy configuration, bool interactive)
        {
            return Configure(provider, dataSource, configuration);
        }

        private static bool Configure(ISecurityProvider provider, IConnectionDataSource dataSource, object configuration)
        {
            if (provider == null || configuration == null)
            {
                return false;
            }

            try
            {
                return provider.Initialize(dataSource, new SecurityProviderConfigurationResult
                {
                    SecurityProviderName = provider.Name,
                    Configuration = SerializationManager.SaveObjectToString(configuration)
                });
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                return false;
            }
        }
    }
}
