using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One chunk of a session recording, as a set of named attributes (the keys are the constants below).
    /// </summary>
    public class SessionRecordingInfo
    {
        public const string ChunkSequence = "ChunkSequence";
        public const string ConnectionID = "ConnectionID";
        public const string ConnectionName = "ConnectionName";
        public const string Data = "Data";
        public const string Duration = "Duration";
        public const string EndDateTime = "EndDateTime";
        public const string ID = "ID";
        public const string RepositoryID = "RepositoryID";
        public const string StartDateTime = "StartDateTime";

        private readonly Dictionary<string, string> attributes;

        public SessionRecordingInfo(IDictionary<string, string> attributes)
        {
            this.attributes = new Dictionary<string, string>(attributes ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The value of the attribute, or null when the chunk does not have it.
        /// </summary>
        public string GetAttribute(string name)
        {
            string value;
            return name != null && this.attributes.TryGetValue(name, out value) ? value : null;
        }
    }
}
