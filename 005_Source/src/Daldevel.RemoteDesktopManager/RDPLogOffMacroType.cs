namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The macro that logs off an RDP session.
    /// </summary>
    public enum RDPLogOffMacroType
    {
        RDPlus = 3
    }
}
