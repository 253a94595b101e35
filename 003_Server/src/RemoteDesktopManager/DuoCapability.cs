namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// A way Duo confirms the identity of the user (the factors Duo offers on a device).
    /// </summary>
    public enum DuoCapability
    {
        Push,
        Phone,
        Sms,
        Passcode
    }
}
