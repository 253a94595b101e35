/*
 * Distribution kinds; Unknown is zero, so it is the default value.
 */
namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum Distribution
    {
        Unknown,
        Ubuntu,
        Debian
    }
}
