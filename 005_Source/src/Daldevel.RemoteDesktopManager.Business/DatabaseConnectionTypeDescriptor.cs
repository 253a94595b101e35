namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Database entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class DatabaseConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.OdbcDataBase;
        public override string Name => "Database";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportConnectionString => true;
    }
}
