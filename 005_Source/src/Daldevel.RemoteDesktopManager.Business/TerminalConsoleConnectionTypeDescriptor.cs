namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Terminal Console entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class TerminalConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Console;
        public override string Name => "Terminal Console";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
