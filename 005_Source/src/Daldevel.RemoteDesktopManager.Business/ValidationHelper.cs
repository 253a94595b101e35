using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Checks of the values the user types.
    /// </summary>
    public static class ValidationHelper
    {
        private static readonly Regex EmailExpression = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s\.]+$", RegexOptions.Compiled);

        /// <summary>
        /// Whether the text is a single e-mail address (name@domain.tld).
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && EmailExpression.IsMatch(email.Trim());
        }
    }
}
