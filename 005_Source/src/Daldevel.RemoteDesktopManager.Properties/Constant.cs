namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class Constant
    {
        // Attempts to write a locked file
        public const int MaxRetry = 3;

        // Wait between two attempts (ms)
        public const int RetryWaitTime = 500;
    }
}
