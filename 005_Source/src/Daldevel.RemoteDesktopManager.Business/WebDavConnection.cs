namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The WebDAV settings of a <see cref="Connection"/> or of a WebDAV data source.
    /// </summary>
    public class WebDavConnection : PrivateKeyConnection
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public bool UseSsl { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool AlwaysAskForPassword { get; set; }

        public string Directory { get; set; }
    }
}
