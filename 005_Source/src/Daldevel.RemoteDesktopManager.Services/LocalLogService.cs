/*
 * Records local log entries by passing the log type and message unchanged to the static
 * LocalLogManager.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class LocalLogService : ILocalLogService
    {
        public string ServiceName => "LocalLog";

        public void InsertLog(LocalLogType logType, string logMessage)
        {
            LocalLogManager.InsertLog(logType, logMessage);
        }
    }
}
