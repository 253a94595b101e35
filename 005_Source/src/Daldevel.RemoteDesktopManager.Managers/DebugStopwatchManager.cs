using System;
using System.Globalization;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Creates the stopwatches that profile the application and formats their indented debug messages.
    /// </summary>
    public static class DebugStopwatchManager
    {
        private const string Indentation = "    ";

        [ThreadStatic]
        private static int _currentDepth;

        /// <summary>
        /// Gets the nesting depth of the stopwatches running on the current thread.
        /// </summary>
        internal static int CurrentDepth => _currentDepth;

        /// <summary>
        /// Gets whether a profiler level is enabled in the options.
        /// </summary>
        public static bool IsProfilingEnabled
        {
            get
            {
                try
                {
                    return OptionManager.Options != null && OptionManager.Options.ProfilerLevel != 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Creates and starts a stopwatch.
        /// </summary>
        /// <param name="name">The name written in the log.</param>
        /// <param name="turnOn">Whether the elapsed time is written in the log.</param>
        /// <param name="profilerLevel">The profiler level that must be enabled in the options.</param>
        public static DebugStopwatch Create(string name, bool turnOn = true, ProfilerLevel profilerLevel = ProfilerLevel.Standard)
        {
            var stopwatch = new DebugStopwatch(name, null, turnOn, true, profilerLevel);
            _currentDepth++;
            return stopwatch;
        }

        /// <summary>
        /// Creates and starts a stopwatch that measures performance data (written in the log when it is).
        /// </summary>
        public static DebugStopwatch Create(string name, ProfilerLevel profilerLevel, bool isPerformanceData)
        {
            return Create(name, isPerformanceData, profilerLevel);
        }

        /// <summary>
        /// Creates a stopwatch that measures a part of its parent.
        /// </summary>
        /// <param name="name">The name written in the log.</param>
        /// <param name="parent">The stopwatch it belongs to.</param>
        /// <param name="turnOn">Whether the elapsed time is written in the log.</param>
        /// <param name="start">Whether the measure starts now, otherwise on <see cref="DebugStopwatch.Run"/>.</param>
        /// <param name="profilerLevel">The profiler level that must be enabled in the options.</param>
        public static DebugStopwatch Create(string name, DebugStopwatch parent, bool turnOn, bool start, ProfilerLevel profilerLevel)
        {
            return new DebugStopwatch(name, parent, turnOn, start, profilerLevel);
        }

        /// <summary>
        /// Indents a message at the depth of the running stopwatches. A message holding "{0}" is formatted
        /// with the values, otherwise the values are appended after a colon.
        /// </summary>
        public static string IndentMessage(string message, params object[] values)
        {
            var text = message ?? string.Empty;
            if (values != null && values.Length > 0)
            {
                text = text.Contains("{0}")
                    ? string.Format(CultureInfo.InvariantCulture, text, values)
                    : text + ": " + string.Join(", ", values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
            }

            return string.Concat(Enumerable.Repeat(Indentation, _currentDepth)) + text;
        }

        /// <summary>
        /// Gets whether the options enable the debug level.
        /// </summary>
        public static bool IsDebugLevel(DebugLevel level)
        {
            try
            {
                return OptionManager.Options != null && OptionManager.Options.IsDebugLevel(level);
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static void Stopped(DebugStopwatch stopwatch)
        {
            if (stopwatch.Parent == null && _currentDepth > 0)
            {
                _currentDepth--;
            }

            if (!stopwatch.Enabled || !IsProfilerLevel(stopwatch.ProfilerLevel))
            {
                return;
            }

            var indentation = string.Concat(Enumerable.Repeat(Indentation, stopwatch.Depth));
            LogManager.LogDebug(indentation + stopwatch.Name + ": " + stopwatch.Elapsed.TotalMilliseconds.ToString("0.###", CultureInfo.InvariantCulture) + " ms", DebugLevel.Profiling, true);
        }

        private static bool IsProfilerLevel(ProfilerLevel level)
        {
            try
            {
                return OptionManager.Options != null && OptionManager.Options.IsProfilerLevel(level);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
