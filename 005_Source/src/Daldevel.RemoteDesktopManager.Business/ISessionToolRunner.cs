namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Runs a session tool on an entry (created by <see cref="SessionToolConnectionTypeDescriptor.CreateRunner"/>).
    /// </summary>
    public interface ISessionToolRunner
    {
        ToolExecuteResult Execute(Connection sessionTool, Connection currentConnection);
    }
}
