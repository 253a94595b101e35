namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IRepositoryService
    {
        string DefaultRepositoryIDString { get; }

        System.Guid GlobalRepositoryID { get; }
    }
}
