namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How an RDP session is ended.
    /// </summary>
    public enum RDPLogOffMethod
    {
        Closesession = 1
    }
}
