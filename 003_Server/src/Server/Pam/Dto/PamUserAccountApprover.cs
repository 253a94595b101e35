/*
 * Identifies one approver by ID, user name and full name.
 */
using System;

namespace Daldevel.Server.Pam.Dto
{
    public class PamUserAccountApprover
    {
        public Guid ID { get; set; }
        public string Username { get; set; }
        public string FullName { get; set; }
    }
}
