/*
 * Groups the values describing one recording to save: connection ids, type codes, size, hash, host
 * and login parameters. ConnectionLogID is required, while ConnectionID and Duration are nullable.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper.Models
{
    public class SaveRecordingModel
    {
        public Guid? ConnectionID { get; set; }

        public Guid ConnectionLogID { get; set; }

        public int ConnectionType { get; set; }

        public int? Duration { get; set; }

        public long FileSize { get; set; }

        public string HashValue { get; set; }

        public string HostName { get; set; }

        public LoginData LoginParameters { get; set; }

        public string RecordingID { get; set; }

        public int RecordingType { get; set; }
    }
}
