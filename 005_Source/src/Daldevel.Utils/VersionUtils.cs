using System;

namespace Daldevel.Utils
{
    /// <summary>
    /// Version numbers written as text ("major.minor[.build[.revision]]").
    /// </summary>
    public static class VersionUtils
    {
        public static bool IsValid(string version)
        {
            Version parsed;
            return Version.TryParse(version, out parsed);
        }
    }
}
