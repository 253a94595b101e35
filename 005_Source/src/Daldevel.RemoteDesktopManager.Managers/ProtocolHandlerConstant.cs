namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ProtocolHandlerConstant
    {
        // Start of the application's URLs (the host is the action, the query holds the parameters).
        public const string URL_PROTOCOL_NAME = "rdm://open?";

        // URL_PROTOCOL_NAME without the stray ":/" some callers append.
        public const string FIXED = "rdm://open?";
    }
}
