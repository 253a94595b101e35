/*
 * Describes one logged event: who acted, which credential, folder or checkout it concerned, when
 * it happened, and what kind of message it was. Every field is nullable, so any part may be
 * absent.
 */
using Daldevel.RemoteDesktopManager;
using Newtonsoft.Json;
using System;

namespace Daldevel.Server.Pam.Dto.Log
{
    public class LogDto
    {
        public Nullable<Guid> ID { get; set; }
        public Nullable<Guid> UserID { get; set; }
        public string Username { get; set; }
        public Nullable<CredentialLogEntry> Credential { get; set; }
        public Nullable<FolderLogEntry> Folder { get; set; }
        public Nullable<CheckoutLogEntry> Checkout { get; set; }
        public Nullable<Guid> ResetPasswordScheduleID { get; set; }
        public Nullable<DateTime> DateTime { get; set; }
        public Nullable<ConnectionLogMessage> MessageType { get; set; }

    }
}
