namespace Daldevel.TrueKeyManagement
{
    // The vault as the server hands it: the master key encrypted with a key derived from the password,
    // each password and note encrypted with the master key.
    internal class EncryptedVault
    {
        public readonly byte[] MasterKeySalt;
        public readonly byte[] EncryptedMasterKey;
        public readonly EncryptedVault.EncryptedAccount[] EncryptedAccounts;

        public EncryptedVault(byte[] masterKeySalt, byte[] encryptedMasterKey, EncryptedVault.EncryptedAccount[] encryptedAccounts)
        {
            MasterKeySalt = masterKeySalt;
            EncryptedMasterKey = encryptedMasterKey;
            EncryptedAccounts = encryptedAccounts;
        }

        public class EncryptedAccount
        {
            public readonly int Id;
            public readonly string Name;
            public readonly string Username;
            public readonly byte[] EncryptedPassword;
            public readonly string Url;
            public readonly byte[] EncryptedNote;

            public EncryptedAccount(int id, string name, string username, byte[] encryptedPassword, string url, byte[] encryptedNote)
            {
                Id = id;
                Name = name;
                Username = username;
                EncryptedPassword = encryptedPassword;
                Url = url;
                EncryptedNote = encryptedNote;
            }
        }
    }
}
