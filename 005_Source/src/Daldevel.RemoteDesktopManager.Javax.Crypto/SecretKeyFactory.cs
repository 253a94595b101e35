using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Javax.Crypto
{
    /// <summary>
    /// The table of the service names read by number.
    /// </summary>
    public static class SecretKeyFactory
    {
        private static readonly Dictionary<int, string> _texts = new Dictionary<int, string>
        {
            { 85, "BackupService" },
            { 89, "ApplicationService" }
        };

        /// <summary>
        /// The text of the number; empty for an unknown number.
        /// </summary>
        public static string a(int index)
        {
            return _texts.TryGetValue(index, out var text) ? text : string.Empty;
        }
    }
}
