namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Answer of the password manager logins (IUIService.ShowLastPassLogin, ShowOnePasswordLogin, ShowPasswordBoxLogin).
    /// </summary>
    public class PasswordManagerLoginResult
    {
        public bool Canceled { get; set; }

        public string Passphrase { get; set; }
    }
}
