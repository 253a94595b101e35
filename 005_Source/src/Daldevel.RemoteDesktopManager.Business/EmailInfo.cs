namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A message to the support team: who sends it and what it says.
    /// </summary>
    public class EmailInfo
    {
        public string CompanyName { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// When true, the sender address is the signed-in account and can't be changed.
        /// </summary>
        public bool LockedEmail { get; set; }

        public string Message { get; set; }

        public string Name { get; set; }

        public string Subject { get; set; }
    }
}
