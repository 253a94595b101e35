namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class ApplicationConstants
    {
        public const string AppLog = "RemoteDesktopManager.log";
    }
}
