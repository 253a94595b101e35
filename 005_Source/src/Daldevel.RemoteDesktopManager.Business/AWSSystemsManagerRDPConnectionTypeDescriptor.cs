namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AWS Systems Manager (RDP) entries, opened by the host's session application.
    /// </summary>
    public class AWSSystemsManagerRDPConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AWSSystemsManagerRDP;
        public override string Name => "AWS Systems Manager (RDP)";
    }
}
