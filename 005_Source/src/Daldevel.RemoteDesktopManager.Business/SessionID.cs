using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Identifies the entry a session was opened from: its ID.
    /// </summary>
    public class SessionID
    {
        public Guid ConnectionID { get; private set; }

        public static SessionID FromConnection(Connection connection)
        {
            return connection == null ? null : new SessionID { ConnectionID = connection.ID };
        }
    }
}
