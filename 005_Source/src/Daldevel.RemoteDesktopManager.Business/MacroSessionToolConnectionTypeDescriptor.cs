namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Macro session tools, not supported on this platform.
    /// </summary>
    public class MacroSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Macro;
        public override string Name => "Macro";
    }
}
