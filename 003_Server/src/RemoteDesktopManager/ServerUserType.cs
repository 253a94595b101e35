namespace Daldevel.RemoteDesktopManager
{
    public enum ServerUserType
    {
        Undefined,
        Custom,
        SQLServerUser,
        SQLAzureADUser,
        EmbeddedRDMS,
        ActiveDirectory,
        AzureADUser,
        ClientSideProvider,
        DPSServerUser,
        DatabaseUser,
        DomainUser,
        LocalUser,
        Manual,
        WindowsAccount,
        Administrator
    }
}
