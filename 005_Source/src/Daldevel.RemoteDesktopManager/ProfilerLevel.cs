using System;

namespace Daldevel.RemoteDesktopManager
{
    [Flags]
    public enum ProfilerLevel
    {
        Normal = 1,
        NORMAL = Normal,
        Level1 = 2,
        RDMS = 4,
        High = 8,
        Verbose = 16,
        Info = 32,
        Critical = 64,
        Standard = 128,
        Profiling = 256,
        TraceDev = 512,
        SLOW = 1024,
        CONNECTION = 2048,
        ExecutionParameters = 4096,
        ExecuteNonQuery = 8192,
        LogOtherQuery = 16384,
        PerformanceDatabase = 32768,
        S3 = 65536
    }
}
