namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Terminal settings of a <see cref="Connection"/>.
    /// </summary>
    public class TerminalConnection : PrivateKeyConnection
    {
    }
}
