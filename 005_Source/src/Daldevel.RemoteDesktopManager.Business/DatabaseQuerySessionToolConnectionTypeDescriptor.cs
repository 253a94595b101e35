namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Database Query session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class DatabaseQuerySessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.DatabaseQuery;
        public override string Name => "Database Query";
    }
}
