namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Wasp session tools, not supported on this platform.
    /// </summary>
    public class WaspSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Wasp;
        public override string Name => "Wasp";
    }
}
