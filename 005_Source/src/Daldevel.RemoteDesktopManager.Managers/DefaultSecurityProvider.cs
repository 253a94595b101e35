using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The security provider of a data source that names none: the entries are stored as they are serialized (their
    /// passwords are encrypted by the entries themselves), with no other key.
    /// </summary>
    public class DefaultSecurityProvider : ISecurityProvider
    {
        public const string ProviderName = "Default";

        public string Name
        {
            get { return ProviderName; }
        }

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
