using System;
using System.Collections.Generic;

/// <summary>
/// Numeric constants of the obfuscated parts of the code: <c>global::l.c(id)</c> gives an integer and
/// <c>global::l.f(id)</c> a floating-point number. Each id stands for one value, and no two ids hold the same value.
/// </summary>
public static class l
{
    private static readonly Dictionary<int, int> Integers = new Dictionary<int, int>
    {
        { 0, 0 },           // false, empty array, first enum member
        { 3, 3 },           // IsOnlineVPNPacketCount, AllConnectionView.CollectionAndFolders, CertificateKeySize._4096
        { 4, 1 },           // true, ProfilerLevel, ConnectionDisplayMode.Embedded
        { 5, 2 },           // TodoRefreshDelay, DefaultBoolean.Default, AllConnectionView.List
        { 27, 4 },          // ProfilerLevel.RDMS
        { 28, 5 },          // AutoLockTimeOut, PortScanTimeout, retry delay
        { 29, 6 },          // DateFilter.All
        { 30, 7 },          // WakeOnLanPort, NotificationTodoDueDays
        { 31, 8 },          // "<Schema>".Length
        { 33, 10 },         // max items, SaveResult.AccessDenied
        { 35, 13 },         // TerminalFontSize
        { 1168, 15 },       // minimal connection timeout (s)
        { 1169, 16 },       // AmazonRegionEndpoint.USEast1
        { 1173, 20 },       // TreeViewItemHeight
        { 1187, 30 },       // SQL Server connection timeout (s), expiring days
        { 1217, 60 },       // SQL Server command timeout (s)
        { 1251, 94 },       // ScreenshotJpegQuality
        { 1257, 100 },      // PingTimeout, polling sleep (ms)
        { 1291, 10000 },    // OpenedConnectionAutoRefreshInterval (ms)
        { 1296, 1000 },     // ServicesSearchTimeout, one second (ms)
        { 1300, 401 },      // HTTP Unauthorized: log in again
        { 1301, 503 },      // HTTP Service Unavailable: go offline
        { 1302, 300 },      // retry sleep (ms)
        { 1311, 500 },      // PingContinuousWaitTime (ms)
        { 1323, 1200 },     // EmbeddedDelay (ms)
        { 1428, 1433 },     // SQL Server port
        { 1688, 240 },      // VirtualMachineThumbnailHeight
        { 1707, 250 },      // GroupDashboardDisplayMax
        { 1806, 1806 },     // database version of the PBKDF2 password format
        { 1814, 310 },      // EmbeddedSplitterDistance
        { 1833, 320 },      // VirtualMachineThumbnailWidth
        { 1979, 1979 },     // database version of the original repository ID
        { 1985, 400 },      // LogMeInProcessTime
        { 2795, 850 },      // CommandLineCodePage
        { 3312, 8999 }      // RemoteToolsCustomProxyServerPort
    };

    private static readonly Dictionary<int, double> Reals = new Dictionary<int, double>
    {
        { 4, 1.5 }          // growth of the connection retry delay
    };

    public static int c(int id)
    {
        int value;

        if (!Integers.TryGetValue(id, out value))
        {
            throw new ArgumentOutOfRangeException(nameof(id), id, "Unknown integer constant.");
        }

        return value;
    }

    public static double f(int id)
    {
        double value;

        if (!Reals.TryGetValue(id, out value))
        {
            throw new ArgumentOutOfRangeException(nameof(id), id, "Unknown floating-point constant.");
        }

        return value;
    }
}
