namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Short labels of the user interface.
    /// </summary>
    public static class Strings
    {
        public static string Host
        {
            get { return "Host"; }
        }
    }
}
