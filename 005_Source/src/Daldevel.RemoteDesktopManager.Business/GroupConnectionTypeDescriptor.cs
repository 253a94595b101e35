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

        /// <summary>Connection string held by the entry; null when this kind of entry holds none.</summary>
        public virtual DataConnectionString GetConnectionString(Connection connection)
        {
            return null;
        }

        public virtual void SetConnectionString(Connection connection, DataConnectionString connectionString)
        {
        }
    }
}
