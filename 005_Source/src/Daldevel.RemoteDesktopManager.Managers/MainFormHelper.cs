namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// What the main window measures: its steps are timed when profiling is enabled in the options.
    /// </summary>
    public static class MainFormHelper
    {
        public static bool IsProfilerTraceEnabled => DebugStopwatchManager.IsProfilingEnabled;

        public static ProfilerLevel ProfilerLevel => ProfilerLevel.Normal;
    }
}
