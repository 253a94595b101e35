/*
 * Describes one checkout of a credential: who requested it and why, who approved it and with what
 * message, its status and duration, and when it was requested, checked out and checked in. All
 * fields are nullable, so a partial record is valid.
 */
using Daldevel.Server.Managers.Pam.Enums;
using System;

namespace Daldevel.Server.Pam.Dto
{
    public class PamCheckout
    {
        public Guid? ID { get; set; }
        public Guid? UserID { get; set; }
        public string UserName { get; set; }
        public Guid? CredentialID { get; set; }
        public string CredentialName { get; set; }
        public Guid? ApproverID { get; set; }
        public string ApproverName { get; set; }
        public string Reason { get; set; }
        public string ApproverMessage { get; set; }
        public CheckoutStatus? Status { get; set; }
        public int? Duration { get; set; }
        public DateTime? RequestDateTime { get; set; }
        public DateTime? CheckoutDateTime { get; set; }
        public DateTime? CheckInDateTime { get; set; }
    }
}
