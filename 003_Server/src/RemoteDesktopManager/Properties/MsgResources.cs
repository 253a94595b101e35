namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class MsgResources
    {
        public static string ShowAccessDenied
        {
            get { return "Access denied."; }
        }
    }
}
