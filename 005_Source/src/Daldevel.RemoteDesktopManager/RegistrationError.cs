namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The outcome of the check of the serial of the application.
    /// </summary>
    public enum RegistrationError
    {
        None = 0,
        NotRegistered = 1,
        InvalidSerial = 2
    }
}
