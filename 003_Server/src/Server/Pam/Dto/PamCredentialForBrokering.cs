/*
 * A reduced credential view with non-nullable IDs, carrying only its label, user name and folder.
 */
using System;

namespace Daldevel.Server.Pam.Dto
{
    public class PamCredentialForBrokering
    {
        public Guid ID { get; set; }
        public Guid FolderID { get; set; }
        public string FolderName { get; set; }
        public string Label { get; set; }
        public string Username { get; set; }
    }
}
