namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One account of a credential entry's password list.
    /// </summary>
    public class PasswordListItem
    {
        public string Domain { get; set; }

        public string Password { get; set; }

        public string User { get; set; }
    }
}
