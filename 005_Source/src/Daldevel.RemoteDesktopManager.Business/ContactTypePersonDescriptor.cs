namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Person contacts.
    /// </summary>
    public class ContactTypePersonDescriptor : ContactTypeDescriptor
    {
        public override ContactConnectionType ConnectionType => ContactConnectionType.Person;
        public override string Name => "Person";
    }
}
