namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Terminal Console entries. Opening one hands it to its session application, which the host has.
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
