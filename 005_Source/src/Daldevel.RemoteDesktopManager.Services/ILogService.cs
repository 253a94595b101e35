using System;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ILogService
    {
        bool LogSilentError(Exception e);

        void LogSilentError(string error);

        void LogDebug(Exception exception);

        void LogDebug(string message, DebugLevel level = DebugLevel.Debug);

        bool LogError(Exception e);

        void LogInfo(string message);
    }
}
