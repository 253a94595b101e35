namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The RDP protocol version sessions are opened with.
    /// </summary>
    public enum RDPVersion
    {
        v80 = 7
    }
}
