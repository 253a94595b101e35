namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Writes the administration messages (users, roles, vaults, licences added, edited or deleted) of a server in its
    /// log.
    /// </summary>
    public interface ILogMessageManager
    {
    }
}
