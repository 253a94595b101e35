namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Wasp session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class WaspSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Wasp;
        public override string Name => "Wasp";
    }
}
