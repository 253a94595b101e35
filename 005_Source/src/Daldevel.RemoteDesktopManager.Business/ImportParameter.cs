namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Options of an import from a file.
    /// </summary>
    public class ImportParameter
    {
    }
}
