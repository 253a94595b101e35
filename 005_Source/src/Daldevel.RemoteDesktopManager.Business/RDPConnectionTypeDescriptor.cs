namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Microsoft Remote Desktop (RDP) entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class RDPConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.RDP;
        public override string Name => "Microsoft Remote Desktop (RDP)";
        public override ConnectionCategory ConnectionCategory => ConnectionCategory.WindowsServer;
        public override string DefaultOS => "Windows";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportFullscreen => true;
        public override bool SupportDualMonitor => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportConsole => true;
        public override bool SupportNoConsole => true;
        public override bool SupportLogoff => true;
        public override bool SupportConnectionOverrides => true;
        public override bool SupportNetworkScan => true;
        public override bool SupportReconnectEmbedded => true;
        public override bool SupportSessionRecording => true;

        public override int GetDefaultPort(Connection connection)
        {
            return 3389;
        }
    }
}
