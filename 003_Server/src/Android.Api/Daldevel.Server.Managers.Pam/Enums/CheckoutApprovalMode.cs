/*
 * Approval modes; Default is zero, so an unset value reads as Default.
 */
namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum CheckoutApprovalMode
    {
        Default,
        None,
        Mandatory
    }
}
