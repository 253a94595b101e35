namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Play List entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class PlayListConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.PlayList;
        public override string Name => "Play List";
        public override bool SupportCredentials => false;
        public override bool SupportPing => false;
    }
}
