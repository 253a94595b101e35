using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IDataSourceService
    {
        DataSourceUserSettings UserSettings { get; }

        void SaveUserSettings();
    }
}
