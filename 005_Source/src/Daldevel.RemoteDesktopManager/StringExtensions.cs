using System.Security;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// String helpers the platforms have and .NET Framework lacks.
    /// </summary>
    public static class StringExtensions
    {
        public static bool EndsWith(this string value, char c)
        {
            return value.Length > 0 && value[value.Length - 1] == c;
        }

        public static SecureString ToSecureString(this string value)
        {
            return Daldevel.Utils.StringUtils.ToSecureString(value);
        }
    }
}
