namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Other data entries.
    /// </summary>
    public class DataEntryOtherConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Other;
        public override string Name => "Other";
    }
}
