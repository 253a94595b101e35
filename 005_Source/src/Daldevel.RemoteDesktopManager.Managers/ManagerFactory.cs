namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// How the managers are profiled.
    /// </summary>
    public static class ManagerFactory
    {
        /// <summary>
        /// Whether the stopwatch of the multi-vault search writes its elapsed time.
        /// </summary>
        public static bool ProfilerMvs => true;

        /// <summary>
        /// The profiler level that must be enabled for the multi-vault search to be profiled.
        /// </summary>
        public static ProfilerLevel ProfilerMvsLevel => ProfilerLevel.PerformanceDatabase;
    }
}
