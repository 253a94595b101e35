namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The Scp settings of a <see cref="Connection"/>.
    /// </summary>
    public class ScpConnection : PrivateKeyConnection
    {
    }
}
