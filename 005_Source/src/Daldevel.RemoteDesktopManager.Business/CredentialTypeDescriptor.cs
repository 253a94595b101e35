namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes the credential entries among the session types; the kinds of credentials are described by
    /// <see cref="CredentialResolverConnectionTypeDescriptor"/>.
    /// </summary>
    public class CredentialTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType
        {
            get { return ConnectionType.Credential; }
        }

        public override bool SupportOpen
        {
            get { return false; }
        }
    }
}
