/*
 * Bit flags, each a distinct power of two, so several can combine in one value. There is no zero
 * member.
 */
using System;

namespace Daldevel.Server.Managers.Pam.Enums
{
    [Flags]
    public enum CredentialStatus
    {
        Deleted = 1,
        ResetPasswordOnCheckin = 2,
        ResetPasswordOnSchedule = 4,
        PamAccount = 8,
        PreventCheckout = 16,
        CheckoutRequestRequired = 32
    }
}
