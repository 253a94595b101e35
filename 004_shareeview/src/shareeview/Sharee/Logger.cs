using System.Diagnostics;

namespace WaykView
{
    /// <summary>
    /// The viewer's log.
    /// </summary>
    public static class Logger
    {
        // ==================================================
        // Methods
        // ==================================================
        public static void Warning(string message)
        {
            Trace.TraceWarning(message);
        }
    }
}
