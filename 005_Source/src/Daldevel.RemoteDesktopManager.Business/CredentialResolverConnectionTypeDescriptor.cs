namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a kind of credential entry (user name and password, private key, password manager, ...).
    /// </summary>
    public abstract class CredentialResolverConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract CredentialResolverConnectionType ConnectionType { get; }

        public override object TypeValue
        {
            get { return ConnectionType; }
        }

        /// <summary>Connection string held by the entry; null when this kind of entry holds none.</summary>
        public virtual DataConnectionString GetConnectionString(Connection connection)
        {
            return null;
        }

        public virtual void SetConnectionString(Connection connection, DataConnectionString connectionString)
        {
        }

        /// <summary>Private key held by the entry; null when this kind of entry holds none.</summary>
        public virtual DataPrivateKey GetPrivateKey(Connection connection)
        {
            return null;
        }

        public virtual void SetPrivateKey(Connection connection, DataPrivateKey privateKey)
        {
        }
    }
}
