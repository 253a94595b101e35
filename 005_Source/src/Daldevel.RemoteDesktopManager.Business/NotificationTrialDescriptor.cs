using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The running trial of the application, as the registration tells it; it cannot be ignored.
    /// </summary>
    public class NotificationTrialDescriptor : NotificationInfoDescriptor
    {
        public override string ID => "Trial";

        public override bool CanIgnore => false;

        public override NotificationInfo[] Refresh()
        {
            return RegistrationManager.IsTrial ? new[] { new NotificationInfo { DescriptorID = ID } } : new NotificationInfo[0];
        }

        public override bool View(NotificationInfo notification)
        {
            Kernel.UIService.ShowMessage(string.Format("{0}: {1}", UIResources.lblTrial, RegistrationManager.TrialRemainingDays));
            return true;
        }
    }
}
