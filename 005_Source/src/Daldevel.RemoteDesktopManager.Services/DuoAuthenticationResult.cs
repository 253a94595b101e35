using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Answer of IUIService.ShowDuoAuthenticationLogin: a passcode to log in with, or the login already done by the dialog.
    /// </summary>
    public class DuoAuthenticationResult
    {
        public bool Canceled { get; set; }

        public string Passcode { get; set; }

        public RDMSLoginInfo LoginInfo { get; set; }
    }
}
