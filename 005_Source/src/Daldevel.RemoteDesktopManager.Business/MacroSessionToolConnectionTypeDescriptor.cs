namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Macro session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class MacroSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Macro;
        public override string Name => "Macro";
    }
}
