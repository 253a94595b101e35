namespace Daldevel.RemoteDesktopManager
{
    public enum CredentialEntryAction
    {
        UseDefaultEncryption
    }
}
