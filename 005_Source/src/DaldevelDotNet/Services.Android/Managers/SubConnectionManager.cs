/*
 * Reports whether sub connections may be used, combining the edition check with the data source's
 * AllowSubConnection setting.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SubConnectionManager
    {
        #region Properties

        public static bool IsSupported
        {
            get
            {
                if (RegistrationManager.IsFreeEdition)
                {
                    return false;
                }

                var setting = DataSourceManager.DataSourceSettings.AllowSubConnection;

                // Only an explicit False disables it; every other DefaultBoolean value leads to
                // true.
                if (setting == DefaultBoolean.False)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion
    }
}
