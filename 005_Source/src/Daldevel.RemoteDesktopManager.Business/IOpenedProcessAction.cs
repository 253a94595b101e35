namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An action offered on the process an entry started.
    /// </summary>
    public interface IOpenedProcessAction
    {
    }
}
