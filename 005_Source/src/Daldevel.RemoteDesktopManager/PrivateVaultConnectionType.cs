namespace Daldevel.RemoteDesktopManager
{
    public enum PrivateVaultConnectionType
    {
        Undefined,
        None,
        Master,
        Advanced,
        DaldevelOnlineDrive
    }
}
