namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Where a private key is.
    /// </summary>
    public enum PrivateKeyType
    {
        None = 0,
        File = 1,
        Text = 2,
        ServerFile = 3,
        Path = 4
    }
}
