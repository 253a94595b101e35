/*
 * Actions numbered from zero; Invalid is zero, so an unset value reads as Invalid rather than as a
 * real action.
 */
namespace Daldevel.Server.EntryNextAction
{
    public enum EntryActions
    {
        Invalid,
        Ready,
        EntryCheckout,
        CredentialWaitForAvailability,
        CredentialCheckoutRequest,
        CredentialCheckoutPending,
        CredentialStartCheckout
    }
}
