namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An action offered on an opened session.
    /// </summary>
    public interface ISessionAction
    {
    }
}
