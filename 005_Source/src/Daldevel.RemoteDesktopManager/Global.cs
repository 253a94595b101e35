namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Settings shared by the whole application: how the SQL commands are timed and profiled.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Whether the stopwatches around the SQL commands write their elapsed time.
        /// </summary>
        public static bool StopwatchOn => true;

        /// <summary>
        /// The profiler level that must be enabled for the SQL commands to be profiled.
        /// </summary>
        public static ProfilerLevel StopwatchProfilerLevelSQL => ProfilerLevel.SLOW;

        /// <summary>
        /// The time, in seconds, a script (a database upgrade) may run.
        /// </summary>
        public static int SqlCommandTimeout => 600;
    }
}
