namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Why the two-factor window is shown: to set up the method or to enter a code.
    /// </summary>
    public enum TwoFactorUsageMode
    {
        Setup = 0,
        QRCode = 1
    }
}
