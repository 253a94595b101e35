using System;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    /// <summary>
    /// A session opened for an entry: the entry, how it was opened and the process that runs it, if any.
    /// </summary>
    public class ConnectionResult
    {
        private DateTime? closedAt;

        public ConnectionResult(ConnectionType connectionType, Connection connection, OpenConnectionMode openConnectionMode, Process process)
        {
            this.ID = Guid.NewGuid();
            this.ConnectionType = connectionType;
            this.Connection = connection;
            this.OpenConnectionMode = openConnectionMode;
            this.Process = process;
            this.StartDateTime = DateTime.Now;
            if (connection != null)
            {
                this.ConnectionSubType = connection.ConnectionSubType;
                this.DataSourceID = connection.DataSourceID;
            }
        }

        /// <summary>
        /// Seconds the session has been (or was) opened.
        /// </summary>
        public int ActiveTime
        {
            get { return (int)((this.closedAt ?? this.ExitTime ?? DateTime.Now) - this.StartDateTime).TotalSeconds; }
        }

        public Connection Connection { get; }

        public string ConnectionSubType { get; }

        public ConnectionType ConnectionType { get; }

        public Guid DataSourceID { get; }

        /// <summary>
        /// True once the user gave the comment asked when the session closes.
        /// </summary>
        public bool HasCloseComment { get; set; }

        public bool HasSessionRecording { get; set; }

        /// <summary>
        /// The ID of the session; the log entry written when it opened has the same ID.
        /// </summary>
        public Guid ID { get; }

        public virtual bool IsClosed
        {
            get { return this.closedAt != null || (this.Process != null && this.HasExited()); }
        }

        public virtual bool IsOpenedEmbedded
        {
            get { return this.OpenConnectionMode == OpenConnectionMode.Embedded; }
        }

        public OpenConnectionMode OpenConnectionMode { get; }

        /// <summary>
        /// The ID of the entry this session's entry was made from (e.g. a copy with resolved credentials).
        /// </summary>
        public string OriginalConnectionID { get; set; }

        public Process Process { get; }

        public DateTime StartDateTime { get; }

        private DateTime? ExitTime
        {
            get { return this.Process != null && this.HasExited() ? this.Process.ExitTime : (DateTime?)null; }
        }

        /// <summary>
        /// Work to do once the session is opened and logged; nothing for a session run by an outside program.
        /// </summary>
        public virtual void AfterConnect()
        {
        }

        /// <summary>
        /// Ends the session: asks the program to close, and stops it if it does not.
        /// </summary>
        public virtual void Close()
        {
            if (this.Process != null && !this.HasExited())
            {
                try
                {
                    if (!this.Process.CloseMainWindow() || !this.Process.WaitForExit(5000))
                    {
                        this.Process.Kill();
                    }
                }
                catch (InvalidOperationException)
                {
                    // The process ended meanwhile.
                }
            }

            this.closedAt = DateTime.Now;
        }

        /// <summary>
        /// Brings the session forward; a session run by an outside program has its own window, which the system manages.
        /// </summary>
        public virtual void Focus()
        {
        }

        private bool HasExited()
        {
            try
            {
                return this.Process.HasExited;
            }
            catch (InvalidOperationException)
            {
                // The process was never started or is not ours to watch.
                return true;
            }
        }
    }
}
