/*
 * Carries the outcome of deciding what should happen next for an entry: the action to take, an
 * optional message, the credential label, and the checkout settings and approvers that apply to
 * it.
 */
using Daldevel.Server.Managers.Pam.Enums;
using Daldevel.Server.Pam.Dto;using System;
using System.Collections.Generic;

namespace Daldevel.Server.EntryNextAction
{
    public class EntryNextAction
    {
        public List<PamUserAccountApprover> ApproverList { get; set; }
        public CheckoutApprovalMode CheckoutApprovalMode { get; set; }
        public int CheckoutDefaultTime { get; set; }
        public CheckoutReasonMode CheckoutReasonMode { get; set; }
        public string CredentialLabel { get; set; }
        public EntryActions NextAction { get; set; }
        public string Message { get; set; }
    }
}
