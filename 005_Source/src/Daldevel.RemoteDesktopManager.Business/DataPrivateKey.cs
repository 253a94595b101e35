namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A private key as it moves between entries (see <see cref="PrivateKeyConnection"/>).
    /// </summary>
    public class DataPrivateKey
    {
        public PrivateKeyType PrivateKeyType { get; set; }

        public string PrivateKeyData { get; set; }

        public string PrivateKeyFileName { get; set; }

        public string PrivateKeyPassPhrase { get; set; }
    }
}
