namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// What the application profiles: whether the data sources time their operations, and at which level.
    /// </summary>
    public class DebugSettings
    {
        private static readonly DebugSettings instance = new DebugSettings();

        public bool DataSourceProfiler { get; set; }

        public ProfilerLevel ProfilerLevel { get; set; } = ProfilerLevel.Standard;

        public static DebugSettings Instance()
        {
            return instance;
        }
    }
}
