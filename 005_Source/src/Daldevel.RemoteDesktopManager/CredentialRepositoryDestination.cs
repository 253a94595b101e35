namespace Daldevel.RemoteDesktopManager
{
    public enum CredentialRepositoryDestination
    {
        None,
        UsernameAndPassword,
        Gateway,
        VPN,
        VPNUsernameAndPassword,
        ProxyUsernameAndPassword,
        SendKeyUsernameAndPassword,
        MyPersonalCredentials
    }
}
