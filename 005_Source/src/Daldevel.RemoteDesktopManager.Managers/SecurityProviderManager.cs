using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The security providers that encrypt the entries of a data source; the current one is the provider named in the
    /// data source settings, the default provider when the name is unknown.
    /// </summary>
    public static class SecurityProviderManager
    {
        private static readonly ISecurityProvider[] _providers = { new DefaultSecurityProvider() };

        public static ISecurityProvider[] Providers => _providers.ToArray();

        /// <summary>
        /// The provider of the current data source.
        /// </summary>
        public static ISecurityProvider Provider => CreateSecurityProvider(DataSourceManager.DataSourceSettings?.SecurityProviderName);

        /// <summary>
        /// The provider of the name; the default provider when no provider has it.
        /// </summary>
        public static ISecurityProvider CreateSecurityProvider(string providerName)
        {
            return _providers.FirstOrDefault(p => string.Equals(p.Name, providerName, StringComparison.OrdinalIgnoreCase)) ?? _providers[0];
        }
    }
}
