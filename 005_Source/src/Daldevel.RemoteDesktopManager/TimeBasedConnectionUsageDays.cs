using System;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The days during which an entry may be used.
    /// </summary>
    [Flags]
    public enum TimeBasedConnectionUsageDays
    {
        None = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 4,
        Thursday = 8,
        Friday = 16,
        Saturday = 32,
        Sunday = 64
    }
}
