namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The security provider of a data source that names none: the entries are stored as they are serialized (their
    /// passwords are encrypted by the entries themselves), with no other key, as with <see cref="NoSecurityProvider"/>.
    /// </summary>
    public class DefaultSecurityProvider : NoSecurityProvider
    {
        public new const string ProviderName = "Default";

        public override string Name
        {
            get { return ProviderName; }
        }
    }
}
