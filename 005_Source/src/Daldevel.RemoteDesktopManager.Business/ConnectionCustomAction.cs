namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A copy action a kind of data entry offers besides its user name and password.
    /// </summary>
    public abstract class ConnectionCustomAction
    {
        /// <summary>
        /// Whether the action applies to the entry.
        /// </summary>
        public abstract bool IsEnabled(Connection connection);
    }
}
