namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AutoHotkey session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class AutoHotKeySessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.AutoHotKey;
        public override string Name => "AutoHotkey";
    }
}
