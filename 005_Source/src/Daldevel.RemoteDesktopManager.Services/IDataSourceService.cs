using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IDataSourceService
    {
        DataSourceUserSettings UserSettings { get; }

        /// <summary>The private vault of the data source.</summary>
        BaseConnectionDataSource CreatePrivateVaultXmlDataSource(BaseConnectionDataSource dataSource);

        void SaveUserSettings();
    }
}
