namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The private key settings shared by the SSH based sub-objects of a <see cref="Connection"/>.
    /// </summary>
    public abstract class PrivateKeyConnection
    {
        public PrivateKeyType PrivateKeyType { get; set; }

        public string PrivateKeyData { get; set; }

        public string PrivateKeyFileName { get; set; }

        public string PrivateKeyPassPhrase { get; set; }

        public DataPrivateKey ToPrivateKey()
        {
            return new DataPrivateKey
            {
                PrivateKeyType = PrivateKeyType,
                PrivateKeyData = PrivateKeyData,
                PrivateKeyFileName = PrivateKeyFileName,
                PrivateKeyPassPhrase = PrivateKeyPassPhrase
            };
        }

        public void SetPrivateKey(DataPrivateKey privateKey)
        {
            if (privateKey == null)
            {
                return;
            }

            PrivateKeyType = privateKey.PrivateKeyType;
            PrivateKeyData = privateKey.PrivateKeyData;
            PrivateKeyFileName = privateKey.PrivateKeyFileName;
            PrivateKeyPassPhrase = privateKey.PrivateKeyPassPhrase;
        }
    }
}
