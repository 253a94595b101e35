/*
 * Credential kinds; Unknown is zero, the default of an unset value.
 */
namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum CredentialType
    {
        Unknown,
        Standalone,
        LocalUser,
        DomainUser,
        DomainAdmin,
        SqlServer,
        Certificate
    }
}
