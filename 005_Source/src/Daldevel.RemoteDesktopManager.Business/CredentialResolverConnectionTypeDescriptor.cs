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
    }
}
