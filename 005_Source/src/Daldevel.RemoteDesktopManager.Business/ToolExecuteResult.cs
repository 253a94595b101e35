namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The outcome of running a session tool.
    /// </summary>
    public class ToolExecuteResult
    {
    }
}
