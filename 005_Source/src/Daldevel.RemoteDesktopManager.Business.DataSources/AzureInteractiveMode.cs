namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// How a SQL Server data source asks the Azure AD user to sign in interactively.
    /// </summary>
    public enum AzureInteractiveMode
    {
        Default = 0
    }
}
