using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Encrypts the entries of a data source before they are stored, and decrypts them when they are read.
    /// </summary>
    public interface ISecurityProvider
    {
        string Name { get; }

        /// <summary>Sets the provider up for a data source from its saved settings.</summary>
        bool Initialize(IConnectionDataSource dataSource, string settings);

        /// <summary>Sets the provider up for a data source from a new configuration.</summary>
        bool Initialize(IConnectionDataSource dataSource, SecurityProviderConfigurationResult configurationResult);

        /// <summary>The entry, serialized and encrypted for the data source.</summary>
        string Encrypt(BaseConnectionDataSource dataSource, Connection connection);

        /// <summary>The serialized entry of the data stored for <paramref name="connectionID"/>.</summary>
        string Decrypt(BaseConnectionDataSource dataSource, Guid connectionID, string data);
    }
}
