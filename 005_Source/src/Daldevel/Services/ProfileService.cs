/*
 * Forwards profiling and debug logging calls to the ProfileManager type and holds no state, so
 * every instance shares the manager's state. Start and stop calls come in pairs, StartProfile with
 * StopProfile and StartProfileLine with StopProfileLine. This class passes nothing but the name
 * string to link a start to its stop.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Core;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ProfileService : IProfileService
    {
        public string ServiceName => k.a(10489);

        public bool IsEnabled
        {
            get { return ProfileManager.IsEnabled; }
        }

        public bool IsRemoteEnabled
        {
            get { return ProfileManager.IsRemoteEnabled; }
        }

        public IProfilingViewer Viewer
        {
            get { return ProfileManager.Viewer; }
        }

        public bool IsProfilerLevel(ProfilerLevel level)
        {
            return ProfileManager.IsProfilerLevel(level);
        }

        /// <summary>
        /// level defaults to ProfilerLevel.Profiling when omitted and is forwarded along with the
        /// text.
        /// </summary>
        public void LogDebug(string text, ProfilerLevel level = ProfilerLevel.Profiling)
        {
            ProfileManager.LogDebug(text, level);
        }

        public void ShowProfileTime(string name)
        {
            ProfileManager.ShowProfileTime(name);
        }

        public void ShowProfiles()
        {
            ProfileManager.ShowProfiles();
        }

        public void ShowViewer()
        {
            ProfileManager.ShowViewer();
        }

        public void StartProfile(string name)
        {
            ProfileManager.StartProfile(name);
        }

        public void StartProfileLine(string name)
        {
            ProfileManager.StartProfileLine(name);
        }

        /// <summary>
        /// debugOnly has no default here, so each caller must state it explicitly.
        /// </summary>
        public void StopProfile(string name, bool debugOnly)
        {
            ProfileManager.StopProfile(name, debugOnly);
        }

        public void StopProfileLine(string name)
        {
            ProfileManager.StopProfileLine(name);
        }
    }
}
