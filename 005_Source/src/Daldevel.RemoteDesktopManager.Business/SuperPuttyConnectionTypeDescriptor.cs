namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SuperPutty entries, opened by the host's session application.
    /// </summary>
    public class SuperPuttyConnectionTypeDescriptor : PuttyConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SuperPutty;
        public override string Name => "SuperPutty";
    }
}
