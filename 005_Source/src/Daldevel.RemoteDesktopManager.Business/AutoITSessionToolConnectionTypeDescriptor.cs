namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AutoIt session tools, not supported on this platform.
    /// </summary>
    public class AutoITSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.AutoIT;
        public override string Name => "AutoIt";
    }
}
