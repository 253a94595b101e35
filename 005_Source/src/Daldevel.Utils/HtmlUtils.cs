using System.Net;

namespace Daldevel.Utils
{
    /// <summary>
    /// HTML and URL text helpers.
    /// </summary>
    public static class HtmlUtils
    {
        public static string HtmlEncode(string value)
        {
            return WebUtility.HtmlEncode(value);
        }

        public static string UrlDecode(string value)
        {
            return WebUtility.UrlDecode(value);
        }
    }
}
