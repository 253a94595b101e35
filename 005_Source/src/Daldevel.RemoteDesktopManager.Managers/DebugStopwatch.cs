using System;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Measures the time spent in a block of code. When it is disposed, the elapsed time is written in the
    /// debug log if it is enabled and the profiler level is active in the options.
    /// </summary>
    public class DebugStopwatch : IDisposable
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private bool _disposed;

        internal DebugStopwatch(string name, DebugStopwatch parent, bool enabled, bool start, ProfilerLevel profilerLevel)
        {
            Name = name;
            Parent = parent;
            Enabled = enabled;
            ProfilerLevel = profilerLevel;
            Depth = parent == null ? DebugStopwatchManager.CurrentDepth : parent.Depth + 1;

            if (start)
            {
                _stopwatch.Start();
            }
        }

        public int Depth { get; }

        public TimeSpan Elapsed => _stopwatch.Elapsed;

        public bool Enabled { get; }

        public string Name { get; }

        public DebugStopwatch Parent { get; }

        public ProfilerLevel ProfilerLevel { get; }

        /// <summary>
        /// Stops the measure and writes it in the debug log.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _stopwatch.Stop();
            DebugStopwatchManager.Stopped(this);
        }

        /// <summary>
        /// Suspends the measure; <see cref="Run"/> resumes it.
        /// </summary>
        public void Pause()
        {
            _stopwatch.Stop();
        }

        /// <summary>
        /// Resumes the measure, or restarts it from zero when <paramref name="reset"/> is true.
        /// </summary>
        public void Run(bool reset)
        {
            if (reset)
            {
                _stopwatch.Restart();
            }
            else
            {
                _stopwatch.Start();
            }
        }
    }
}
