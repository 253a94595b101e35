namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The kind of host of a Remote Desktop entry.
    /// </summary>
    public enum RDPType
    {
        Normal = 0,
        HyperV = 1
    }
}
