namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// LogMeIn entries. Opening one hands it to its session application, which the host has.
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
