using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Runs nothing: tells the user that the session tool is not supported on this platform.
    /// </summary>
    public class UnsupportedSessionToolRunner : ISessionToolRunner
    {
        private readonly string toolName;

        public UnsupportedSessionToolRunner(string toolName)
        {
            this.toolName = toolName;
        }

        public ToolExecuteResult Execute(Connection sessionTool, Connection currentConnection)
        {
            var message = string.Format(MsgResources.XAreIsSupportedOnAndroidAtThisTimeY, toolName, string.Empty).Trim();
            Kernel.UIService.ShowMessage(message);
            return new ToolExecuteResult { Output = message };
        }
    }
}
