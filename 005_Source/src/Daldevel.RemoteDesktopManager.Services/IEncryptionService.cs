namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IEncryptionService
    {
        string DecryptBasic(string cipherText, string passPhrase);

        string EncryptBasic(string plainText, string passPhrase);
    }
}
