/*
 * Connection protocols; Unknown is zero, so it is the default value.
 */
namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum Protocol
    {
        Unknown,
        Ldap,
        Ldaps,
        Ssh
    }
}
