/*
 * Describes when a credential's password gets reset: whether the schedule is active, the interval
 * as a count plus a unit, a set time, and the last and next reset times.
 */
using Daldevel.Server.Managers.Pam.Enums;
using System;

namespace Daldevel.Server.Pam.Dto
{
    public class PamResetPasswordSchedule
    {
        public Guid? ID { get; set; }
        public Guid? CredentialID { get; set; }
        public bool? Active { get; set; }
        public int? Frequency { get; set; }
        public ResetPasswordFrequencyUnit? FrequencyUnit { get; set; }
        public DateTime? AtDateTime { get; set; }
        public DateTime? LastResetDateTime { get; set; }
        public DateTime? NextResetDateTime { get; set; }
    }
}
