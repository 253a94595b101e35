namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Passport data entries.
    /// </summary>
    public class DataEntryPassportConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Passport;
        public override string Name => "Passport";
    }
}
