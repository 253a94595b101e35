namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credential data entries.
    /// </summary>
    public class DataEntryCredentialConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Credentials;
        public override string Name => "Credential";
    }
}
