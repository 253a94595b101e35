namespace Daldevel.RemoteDesktopManager
{
    public enum CredentialType
    {
        CredentialEntry
    }
}
