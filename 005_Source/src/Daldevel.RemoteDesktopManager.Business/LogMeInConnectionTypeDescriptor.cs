namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// LogMeIn entries. Opening one needs its session application, which the host has; here it has no connector.
    /// </summary>
    public class LogMeInConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.LogMeIn;
        public override string Name => "LogMeIn";
        public override bool SupportEmbedded => true;
        public override bool SupportExternal => true;
        public override bool SupportPing => false;
    }
}
