namespace Daldevel.RemoteDesktopManager.Shared
{
    /// <summary>
    /// Which application of the product runs.
    /// </summary>
    public enum ApplicationType
    {
        RemoteDesktopManager = 0,
        Agent = 1,
        DRAT = 2,
        DVLSConsole = 3,
        DaldevelAccount = 4,
        HubImporter = 6
    }
}
