namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What asked for the login to the online service.
    /// </summary>
    public enum RDMOLoginDialogSource
    {
        Application = 0,
        DataSource = 1
    }
}
