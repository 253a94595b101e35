namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IProfileService
    {
        bool IsRemoteEnabled { get; }

        bool IsEnabled { get; }

        bool IsProfilerLevel(ProfilerLevel level);

        void LogDebug(string text, ProfilerLevel level = ProfilerLevel.Profiling);

        void ShowViewer();
    }
}
