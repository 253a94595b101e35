/*
 * Protected data kinds; Unknown is zero, so it is the default value.
 */
namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum ProtectedDataType
    {
        Unknown,
        Password,
        Certificate
    }
}
