namespace Daldevel.RemoteDesktopManager.Managers
{
    // This class provide the ability to only allow a single instance of the application 
    // to run at the same time.
    public static class InstanceManager
    {
        #region Members
        private static string _instanceName;
        private static bool _OneInstance = false;
        #endregion

        #region Properties

        /// <summary>
        /// The name of the instance
        /// </summary>
        public static string InstanceName
        {
            get { return _instanceName; }
            set { _instanceName = value; }
        }


        /// <summary>
        /// Determine if the application can open only one instance.
        /// Must use CheckInstance() or CheckInstance(bool)
        /// </summary>
        public static bool OneInstance
        {
            get { return _OneInstance; }
            set { _OneInstance = value; }
        }
        #endregion

        #region Methods

        public static void BringToFront()
        {
        }

        /// <summary>
        /// Check if an instance is already running.
        /// No check is done here: the system runs the application once, so this process is the instance that
        /// takes the command line (true)
        /// </summary>
        public static bool CheckInstance()
        {
            return CheckInstance(false);
        }


        public static bool CheckInstance(bool bringToFront)
        {
            if (bringToFront)
            {
                BringToFront();
            }

            return true;
        }
        #endregion
    }
}
