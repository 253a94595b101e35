namespace Daldevel.RemoteDesktopManager.Business
{
    public class LogMacroScriptToolExecutionInfo : LogConnectionInfo
    {
    }
}
