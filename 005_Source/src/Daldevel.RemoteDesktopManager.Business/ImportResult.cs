namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The outcome of an import.
    /// </summary>
    public class ImportResult
    {
    }
}
