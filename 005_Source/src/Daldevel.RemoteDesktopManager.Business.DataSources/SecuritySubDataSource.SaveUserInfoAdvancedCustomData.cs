namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class SecuritySubDataSource
    {
        /// <summary>
        /// The extra data of a user saved in a database that has its own logins (SQL Server, MySQL).
        /// </summary>
        public class SaveUserInfoAdvancedCustomData : SaveUserInfoCustomData
        {
        }
    }
}
