namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IDataSourceTypeService
    {
    }
}
