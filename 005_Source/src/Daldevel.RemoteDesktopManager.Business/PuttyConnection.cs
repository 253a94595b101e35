namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The PuTTY settings of a <see cref="Connection"/>.
    /// </summary>
    public class PuttyConnection : PrivateKeyConnection
    {
        public int Port { get; set; }

        public string ProxyCredentialConnectionID { get; set; }
    }
}
