namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Family contacts.
    /// </summary>
    public class ContactTypeFamillyDescriptor : ContactTypeDescriptor
    {
        public override ContactConnectionType ConnectionType => ContactConnectionType.Family;
        public override string Name => "Family";
    }
}
