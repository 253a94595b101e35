namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The local log of the application on this device.
    /// </summary>
    public static class LocalLogManager
    {
        /// <summary>
        /// Writes a line in the application log; errors are written without being shown to the user.
        /// </summary>
        public static void InsertLog(LocalLogType logType, string logMessage)
        {
            switch (logType)
            {
                case LocalLogType.Error:
                case LocalLogType.ErrorSilent:
                case LocalLogType.FatalError:
                    LogManager.LogSilentError("[" + logType + "] " + logMessage);
                    break;
                default:
                    LogManager.LogInfo("[" + logType + "] " + logMessage);
                    break;
            }
        }
    }
}
