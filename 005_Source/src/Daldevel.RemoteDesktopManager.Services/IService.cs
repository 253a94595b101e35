namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// A service registered in the service container.
    /// </summary>
    public interface IService
    {
        string ServiceName { get; }
    }
}
