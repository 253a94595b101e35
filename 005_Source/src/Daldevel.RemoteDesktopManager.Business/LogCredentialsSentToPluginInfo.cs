namespace Daldevel.RemoteDesktopManager.Business
{
    public class LogCredentialsSentToPluginInfo : LogConnectionInfo
    {
    }
}
