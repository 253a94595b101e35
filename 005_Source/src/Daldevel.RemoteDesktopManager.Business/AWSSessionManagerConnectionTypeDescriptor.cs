namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AWS Session Manager entries, opened by the host's session application.
    /// </summary>
    public class AWSSessionManagerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AWSSessionManager;
        public override string Name => "AWS Session Manager";
    }
}
