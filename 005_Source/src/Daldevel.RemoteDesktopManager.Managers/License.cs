namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Checks on a licence serial.
    /// </summary>
    public static class License
    {
        /// <summary>
        /// Whether the serial is not a licence the vendor's licence check accepts (see
        /// <see cref="RegistrationManager.IsValidLicense"/>).
        /// </summary>
        public static bool IsInvalid(string serial)
        {
            return !RegistrationManager.IsValidLicense(serial);
        }
    }
}
