namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Software data entries.
    /// </summary>
    public class DataEntrySoftwareConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.SoftwareLicense;
        public override string Name => "Software";
    }
}
