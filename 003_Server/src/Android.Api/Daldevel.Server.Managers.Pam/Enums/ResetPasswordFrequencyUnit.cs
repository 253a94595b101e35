/*
 * Units for a reset frequency; Invalid is zero and marks an unset unit.
 */
namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum ResetPasswordFrequencyUnit
    {
        Invalid,
        Minute,
        Hour,
        Day
    }
}
