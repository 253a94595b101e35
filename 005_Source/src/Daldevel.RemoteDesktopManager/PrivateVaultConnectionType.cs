namespace Daldevel.RemoteDesktopManager
{
    public enum PrivateVaultConnectionType
    {
        Undefined,
        None,
        Master,
        Advanced,
        // The private vault kept on the Online Drive of the master (RDM Online) account.
        DaldevelOnlineDrive = Master
    }
}
