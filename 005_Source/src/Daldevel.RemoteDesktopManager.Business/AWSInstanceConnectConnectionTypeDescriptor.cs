namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AWS Instance Connect entries, opened by the host's session application.
    /// </summary>
    public class AWSInstanceConnectConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AWSInstanceConnect;
        public override string Name => "AWS Instance Connect";
    }
}
