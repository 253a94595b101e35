namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The outcome of running a session tool: whether it succeeded, and what it wrote (or why it failed).
    /// </summary>
    public class ToolExecuteResult
    {
        public bool Success { get; set; }

        public string Output { get; set; }
    }
}
