namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Certificate Manager entries, opened by the host's session application.
    /// </summary>
    public class CertificateManagerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.CertificateManager;
        public override string Name => "Certificate Manager";
    }
}
