namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Command Line entries. Opening one hands it to its session application, which the host has.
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
