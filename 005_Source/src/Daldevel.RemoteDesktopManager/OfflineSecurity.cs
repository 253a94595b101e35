namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How the offline files are protected.
    /// </summary>
    public enum OfflineSecurity
    {
        Weak = 0
    }
}
