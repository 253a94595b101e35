using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The recording of sessions: this application does not record them.
    /// </summary>
    public static class SessionRecordingManager
    {
        public static bool SupportSessionRecording => false;

        /// <summary>
        /// The entries keep no recording setting of their own: a session of a kind that can be recorded may be, none must be.
        /// </summary>
        public static SessionRecordingMode ResolveSessionRecordingMode(Connection connection)
        {
            return connection != null && ConnectionTypeManager.SupportSessionRecording(connection.ConnectionType, connection.ConnectionSubType)
                ? SessionRecordingMode.Optional
                : SessionRecordingMode.Disabled;
        }
    }
}
