using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The security provider that does not encrypt: the entries are stored as they are serialized.
    /// </summary>
    public class NoSecurityProvider : ISecurityProvider
    {
        public static string ProviderName => "None";

        public virtual string Name => ProviderName;

        public bool Initialize(IConnectionDataSource dataSource, string settings)
        {
            return true;
        }

        public bool Initialize(IConnectionDataSource dataSource, SecurityProviderConfigurationResult configurationResult)
        {
            return true;
        }

        public string Encrypt(BaseConnectionDataSource dataSource, Connection connection)
        {
            return connection == null ? null : SerializationManager.SaveObjectToString(connection);
        }

        public string Decrypt(BaseConnectionDataSource dataSource, Guid connectionID, string data)
        {
            return data;
        }
    }
}
