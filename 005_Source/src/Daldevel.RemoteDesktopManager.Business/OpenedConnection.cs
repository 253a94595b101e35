namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry opened through a VPN, as a VPN type reports it.
    /// </summary>
    public class OpenedConnection
    {
    }
}
