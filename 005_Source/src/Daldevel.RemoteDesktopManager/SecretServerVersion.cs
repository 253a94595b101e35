namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The interface of the Secret Server instance credentials are read from.
    /// </summary>
    public enum SecretServerVersion
    {
        Legacy = 0,
        v63 = 1
    }
}
