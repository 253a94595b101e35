namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class SecuritySubDataSource
    {
        /// <summary>
        /// Extra data a data source may need to save a user; a data source that needs more derives from it.
        /// </summary>
        public class SaveUserInfoCustomData
        {
        }
    }
}
