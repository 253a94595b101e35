namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Apple Remote Desktop entries, opened by the host's session application.
    /// </summary>
    public class ARDConnectionTypeDescriptor : AppleRemoteDesktopConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.ARD;
    }
}
