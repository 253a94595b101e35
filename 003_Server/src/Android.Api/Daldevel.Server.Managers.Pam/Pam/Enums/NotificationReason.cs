/*
 * Notification reasons numbered from zero; Invalid is zero, so an unset reason reads as Invalid.
 */
namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum NotificationReason
    {
        Invalid,
        NotifyApproverAboutRequest,
        NotifyOwnerOnRequestGranted,
        NotifyOwnerOnRequestDenied,
        NotifyApproverAndOwnerRequestCanceled
    }
}
