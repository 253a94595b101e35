/*
 * Names the credential that a log entry refers to; either field may be absent.
 */
using System;

namespace Daldevel.Server.Pam.Dto.Log
{
    public struct CredentialLogEntry
    {
        public Nullable<Guid> ID { get; set; }
        public string Name { get; set; }
    }
}
