namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Email Account data entries.
    /// </summary>
    public class DataEntryEmailAccountConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.EmailAccount;
        public override string Name => "Email Account";
    }
}
