/*
 * Records millisecond timings by name from Environment.TickCount, but only while the options
 * enable the profiling debug level; otherwise every timing call does nothing. StartProfile stores
 * a start tick in _time2, and StopProfile turns it into an elapsed time. StartProfileLine keeps
 * its start tick in _time1, so StopProfileLine can add each interval onto a running total in
 * _time2. ShowProfileTime and ShowProfiles send the stored figures to the UI service as messages.
 */
using System;
using System.Collections;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ProfileManager
    {
        public static bool IsRemoteEnabled { get; } = false;
        public static bool IsEnabled => false;

        public static Core.IProfilingViewer Viewer => null;
        public static bool Visible => false;
        /// <summary>
        /// Start ticks of line timings, keyed by name; only StopProfileLine reads them.
        /// </summary>
        private static readonly Hashtable _time1 = new Hashtable();
        /// <summary>
        /// Per name, holds a start tick after StartProfile, and elapsed milliseconds after
        /// StopProfile or StopProfileLine.
        /// </summary>
        private static readonly Hashtable _time2 = new Hashtable();
        public static bool IsProfilerLevel(ProfilerLevel level)
        {
            return OptionManager.Options.IsProfilerLevel(level);
        }

        public static void LogDebug(string text, ProfilerLevel level = ProfilerLevel.Standard)
        {
        }

        /// <summary>
        /// Subtracts the stored value from the current tick, so the result is the time so far only
        /// while the entry still holds a start tick from StartProfile.
        /// </summary>
        public static void ShowProfileTime(string name)
        {
            if (OptionManager.Options.IsDebugLevel(DebugLevel.Profiling))
            {
                int num = (int)_time2[name];
                Kernel.UIService.ShowMessage(name + Resources.SensitiveData.MachineLearningDesktopProvider_GetDictation_____ + (Environment.TickCount - num) + Resources.SensitiveData.DataContractLoadErrorInfo_unused);
            }
        }

        public static void ShowProfiles()
        {
            if (OptionManager.Options.IsDebugLevel(DebugLevel.Profiling))
            {
                StringBuilder stringBuilder = new StringBuilder();
                // Prints each entry's stored value as it is, which is a duration only for names
                // that have already been stopped.
                foreach (DictionaryEntry dictionaryEntry in _time2)
                {
                    string text = dictionaryEntry.Key.ToString();
                    int num = (int)_time2[text];
                    stringBuilder.AppendLine(text + Resources.SensitiveData.MachineLearningDesktopProvider_GetDictation_____ + num + Resources.SensitiveData.DataContractLoadErrorInfo_unused);
                }
                Kernel.UIService.ShowMessage(stringBuilder.ToString());
            }
        }

        public static void ShowViewer()
        {
        }

        public static void StartProfile(string name)
        {
            if (OptionManager.Options.IsDebugLevel(DebugLevel.Profiling))
            {
                if (_time2.Contains(name))
                {
                    _time2[name] = Environment.TickCount;
                }
                else
                {
                    _time2.Add(name, Environment.TickCount);
                }
            }
        }

        public static void StartProfileLine(string name)
        {
            if (OptionManager.Options.IsDebugLevel(DebugLevel.Profiling))
            {
                if (_time1.Contains(name))
                {
                    _time1[name] = Environment.TickCount;
                }
                else
                {
                    _time1.Add(name, Environment.TickCount);
                }
            }
        }

        /// <summary>
        /// Expects StartProfile to have run for the same name first. For example, a timing started
        /// at tick 5000 and stopped at 5120 leaves 120 in the entry.
        /// </summary>
        public static void StopProfile(string name, bool debugOnly)
        {
            if (OptionManager.Options.IsDebugLevel(DebugLevel.Profiling))
            {
                int num = (int)_time2[name];
                _time2[name] = Environment.TickCount - num;
            }
        }

        public static void StopProfileLine(string name)
        {
            if (OptionManager.Options.IsDebugLevel(DebugLevel.Profiling))
            {
                int num = (int)_time1[name];
                int num2 = 0;
                // The first interval for a name starts the total at zero. For example, a line
                // started at 1000 and stopped at 1250, with 300 already stored, leaves 550.
                if (_time2.ContainsKey(name))
                {
                    num2 = (int)_time2[name];
                }
                _time2[name] = num2 + (Environment.TickCount - num);
            }
        }
    }
}
