namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Web data entries.
    /// </summary>
    public class DataEntryWebConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Web;
        public override string Name => "Web";
    }
}
