using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The filter of the entry list of the main window.
    /// </summary>
    public static class FilterManager
    {
        private static string filter;

        /// <summary>
        /// The filter text; it is given to the main window when there is one (the caller then applies it).
        /// </summary>
        public static string Filter
        {
            get { return UIService.FrmMain?.Filter ?? filter; }
            set
            {
                filter = value;
                if (UIService.FrmMain != null)
                {
                    UIService.FrmMain.Filter = value;
                }
            }
        }
    }
}
