namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Database Query session tools, not supported on this platform.
    /// </summary>
    public class DatabaseQuerySessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.DatabaseQuery;
        public override string Name => "Database Query";
    }
}
