namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The password settings of the entry: how it uses the password complexity, which one, and the pwned check.
    /// </summary>
    public partial class SecurityConnection
    {
        public PasswordComplexityUsage PasswordComplexityUsage { get; set; }

        /// <summary>
        /// The complexity of the entry's password: empty when inherited, PasswordComplexityManager.DefaultID, CustomID or the ID of a data source complexity.
        /// </summary>
        public string PasswordComplexityID { get; set; }

        public PasswordComplexity CustomPasswordComplexity { get; set; }

        public PasswordPwnedUsage PasswordPwnedUsage { get; set; }
    }
}
