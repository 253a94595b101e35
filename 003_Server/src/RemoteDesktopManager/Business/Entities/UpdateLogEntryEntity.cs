using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// Ends the log entry written when a session was opened (found by <see cref="ID"/>): only its end time, close
    /// prompt and close mode are changed.
    /// </summary>
    public class UpdateLogEntryEntity
    {
        public int CloseMode { get; set; }

        public string ClosePrompt { get; set; }

        public DateTime EndDateTime { get; set; }

        public Guid ID { get; set; }
    }
}
