using System;

namespace Daldevel.RemoteDesktopManager
{
    [Flags]
    public enum DebugLevel
    {
        Debug = 1,
        Verbose = 2,
        Low = 4,
        Connection = 8,
        DuringConnect = 16,
        Profiling = 32,
        System_Debug = 64,
        Error = 128,
        Warning = 256,
        Info = 512,
        Information = Info,
        Critical = 1024,
        ServerCaching = 2048,
        PasswordList = 4096,
        Increased = 8192,
        Full = 16384,
        All = 32767
    }
}
