namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Support contacts.
    /// </summary>
    public class ContactTypeSupportDescriptor : ContactTypeDescriptor
    {
        public override ContactConnectionType ConnectionType => ContactConnectionType.Support;
        public override string Name => "Support";
    }
}
