namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Command Line entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class CommandLineConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Application;
        public override string Name => "Command Line";
        public override bool SupportExternal => true;
        public override bool SupportEmbedded => true;
        public override bool SupportPing => false;
    }
}
