namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who reports an error, and the details they add.
    /// </summary>
    public class SentErrorInfo
    {
        public string CompanyName { get; set; }

        public string Details { get; set; }

        public string Email { get; set; }
    }
}
