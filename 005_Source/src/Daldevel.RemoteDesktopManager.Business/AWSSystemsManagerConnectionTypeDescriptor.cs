namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AWS Systems Manager entries, opened by the host's session application.
    /// </summary>
    public class AWSSystemsManagerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AWSSystemsManager;
        public override string Name => "AWS Systems Manager";
    }
}
