/*
 * Checkout states numbered from zero; Invalid is zero, so it is the default value.
 */
namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum CheckoutStatus
    {
        Invalid,
        Pending,
        Granted,
        Denied,
        Active,
        Ended,
        Expired,
        Aborted,
        RequestCanceled
    }
}
