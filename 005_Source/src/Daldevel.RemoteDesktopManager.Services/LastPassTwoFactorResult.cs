namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Answer of IUIService.ShowLastPassTwoFactorAuthentication.
    /// </summary>
    public class LastPassTwoFactorResult
    {
        public bool Canceled { get; set; }

        public string Key { get; set; }
    }
}
