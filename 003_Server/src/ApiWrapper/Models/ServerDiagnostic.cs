/*
 * A snapshot of server names and versions, the current repository, per-kind item counts and
 * storage sizes, held as plain properties with no logic.
 */
using System;

namespace Daldevel.Server.ApiWrapper.Models
{
    public class ServerDiagnostic
    {
        /// <summary>
        /// Unlike the other fields, a flag rather than a count or a text value.
        /// </summary>
        public bool AllowConnectionStates { get; set; }

        public string ConnectionHistoryVersion { get; set; }

        public string ConnectionProtocol { get; set; }

        public string ConnectionServerVersion { get; set; }

        public int ContactCount { get; set; }

        public int CredentialCount { get; set; }

        public Guid CurrentRepositoryId { get; set; }

        public string CurrentRepositoryName { get; set; }

        public int CustomImageCount { get; set; }

        public int DataEntryCount { get; set; }

        /// <summary>
        /// An integer, while the other version fields are strings.
        /// </summary>
        public int DBVersion { get; set; }

        public int DocumentCount { get; set; }

        /// <summary>
        /// Sizes are long and counts are int, so the size totals have the wider range.
        /// </summary>
        public long EntriesSize { get; set; }

        public int EntryCount { get; set; }

        public int GroupCount { get; set; }

        public int ItemCount { get; set; }

        public int RepositoryCount { get; set; }

        public int RTFNoteCount { get; set; }

        public string ServerDescription { get; set; }

        public string ServerName { get; set; }

        public string ServerVersion { get; set; }

        public int SessionCount { get; set; }

        public int SessionToolCount { get; set; }

        public long SettingsSize { get; set; }

        public int SubConnectionCount { get; set; }

        public long UserSpecificSettingsSize { get; set; }

        public int VirtualFolderCount { get; set; }
    }
}
