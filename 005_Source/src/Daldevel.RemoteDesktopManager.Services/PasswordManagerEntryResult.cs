namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Answer of the password manager entry selections (IUIService.ShowSelectLastPassEntry, ShowSelectOnePasswordEntry, ShowSelectPasswordBoxEntry).
    /// </summary>
    public class PasswordManagerEntryResult
    {
        public bool Canceled { get; set; }

        public string UuId { get; set; }
    }
}
