namespace Daldevel.RemoteDesktopManager
{
    public enum SqlServerLoginMode
    {
        Default,
        Custom,
        DBLogin,
        NativeSQL,
        Windows,
        WindowsWithUserName,
        Azure,
        AzureADIntegrated,
        AzureADInteractive,
        AzureActiveDirectoryIntegrated,
        AzureActiveDirectoryPassword
    }
}
