namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AutoHotkey session tools, not supported on this platform.
    /// </summary>
    public class AutoHotKeySessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.AutoHotKey;
        public override string Name => "AutoHotkey";
    }
}
