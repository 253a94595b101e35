namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a kind of folder (group, company, site, ...).
    /// </summary>
    public abstract class GroupConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract GroupConnectionType ConnectionType { get; }

        public override object TypeValue
        {
            get { return ConnectionType; }
        }
    }
}
