namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes the folders among the session types; the kinds of folders are described by
    /// <see cref="GroupConnectionTypeDescriptor"/>.
    /// </summary>
    public class GroupTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType
        {
            get { return ConnectionType.Group; }
        }

        public override bool SupportOpen
        {
            get { return false; }
        }
    }
}
