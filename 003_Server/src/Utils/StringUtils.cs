using System;
using System.Linq;
using System.Security;
using System.Text;

namespace Daldevel.Utils
{
    public static class StringUtils
    {
        public static string ByteArrayToHexString(this byte[] data)
        {
            if (data == null)
                return null;

            var builder = new StringBuilder(data.Length * 2);
            foreach (var value in data)
            {
                builder.Append(value.ToString("X2"));
            }

            return builder.ToString();
        }

        /// <summary>The bytes in hexadecimal, after "0x" when asked (as SQL writes a binary value); empty for none.</summary>
        public static string ToHex(this byte[] data, bool withPrefix)
        {
            string hex = ByteArrayToHexString(data) ?? string.Empty;
            return withPrefix ? "0x" + hex : hex;
        }

        /// <summary>The bytes a Base64 text holds; none for an empty text.</summary>
        public static byte[] DecodeBase64(this string value)
        {
            return string.IsNullOrEmpty(value) ? new byte[0] : Convert.FromBase64String(value);
        }

        /// <summary>The bytes as Base64 text; empty for none.</summary>
        public static string EncodeBase64(this byte[] data)
        {
            return data == null ? string.Empty : Convert.ToBase64String(data);
        }

        public static byte[] HexStringToByteArray(this string hex)
        {
            if (hex == null)
                return null;

            var data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }

            return data;
        }

        public static SecureString ToSecureString(this string value)
        {
            if (value == null)
                return null;

            var secure = new SecureString();
            foreach (var c in value)
            {
                secure.AppendChar(c);
            }

            secure.MakeReadOnly();
            return secure;
        }

        public static string NullToEmpty(this string value)
        {
            return value ?? string.Empty;
        }

        public static string FromSecureString(this SecureString value)
        {
            if (value == null)
                return null;

            IntPtr pointer = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }

        public static bool IsNullOrEmpty(this SecureString value)
        {
            return value == null || value.Length == 0;
        }

        public static bool AreCaseInsensitiveEquals(string value1, string value2)
        {
            return string.Equals(value1, value2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The GUID the text holds; <see cref="Guid.Empty"/> when it holds none.</summary>
        public static Guid ToGuid(this string value)
        {
            Guid guid;
            return Guid.TryParse(value, out guid) ? guid : Guid.Empty;
        }

        /// <summary>The GUID the text holds; null when it holds none.</summary>
        public static Guid? ToGuidNullable(this string value)
        {
            Guid guid;
            return Guid.TryParse(value, out guid) ? guid : (Guid?)null;
        }

        /// <summary>A size given in kilobytes, written with the unit that suits it (KB, MB or GB).</summary>
        public static string FormatKiloByteToString(int kiloBytes)
        {
            if (kiloBytes >= 1024 * 1024)
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.##} GB", kiloBytes / (1024.0 * 1024.0));

            if (kiloBytes >= 1024)
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.##} MB", kiloBytes / 1024.0);

            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} KB", kiloBytes);
        }

        /// <summary>Plain text made HTML: the markup characters encoded, the line breaks as &lt;br /&gt;.</summary>
        public static string StringToHtml(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            return System.Net.WebUtility.HtmlEncode(value).Replace("\r\n", "\n").Replace("\n", "<br />");
        }

        /// <summary>Removes the characters a Windows path may not hold: control characters (line breaks included) and " &lt; &gt; |.</summary>
        public static Guid ToGuid(this object value)
        {
            if (value == null || value is DBNull)
                return Guid.Empty;

            return value is Guid guid ? guid : value.ToString().ToGuid();
        }

        public static string EnsureTraillingString(string value, string trailing)
        {
            value = value ?? string.Empty;
            return value.EndsWith(trailing) ? value : value + trailing;
        }

        public static string ReplaceFirst(string value, string search, string replacement)
        {
            int index = value == null || string.IsNullOrEmpty(search) ? -1 : value.IndexOf(search, StringComparison.Ordinal);
            return index < 0 ? value : value.Substring(0, index) + replacement + value.Substring(index + search.Length);
        }

        // Drops what follows the first occurrence of the mark (the mark stays); the whole text when it has none.
        public static string TrimAfter(string value, string mark, bool ignoreCase)
        {
            int index = value == null || string.IsNullOrEmpty(mark) ? -1 : value.IndexOf(mark, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            return index < 0 ? value : value.Substring(0, index + mark.Length);
        }

        public static int ToInt(string value, int defaultValue)
        {
            int result;
            return int.TryParse(value, out result) ? result : defaultValue;
        }

        public static T ToEnum<T>(string value, T defaultValue) where T : struct
        {
            T result;
            return Enum.TryParse(value, true, out result) ? result : defaultValue;
        }

        public static bool IsNullOrEmptyTrim(string value)
        {
            return value == null || value.Trim().Length == 0;
        }

        public static string TrimIllegalPathChars(this string value)
        {
            if (value == null)
                return null;

            var builder = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                if (c >= ' ' && c != '"' && c != '<' && c != '>' && c != '|')
                    builder.Append(c);
            }

            return builder.ToString();
        }

        public static bool IsGuid(this string value)
        {
            Guid guid;
            return Guid.TryParse(value, out guid);
        }

        /// <summary>Ends the path with a separator: a slash when it uses slashes, else a backslash (folders of entries).</summary>
        public static string EnsureTraillingSlash(string value)
        {
            value = value ?? string.Empty;
            if (value.EndsWith("\\") || value.EndsWith("/"))
                return value;

            return value + (value.Contains("/") && !value.Contains("\\") ? "/" : "\\");
        }

        public static string RemoveTraillingSlash(string value)
        {
            return value == null ? null : value.TrimEnd('\\', '/');
        }

        public static string Concat(string[] values, string separator)
        {
            return values == null ? string.Empty : string.Join(separator, values);
        }

        public static string[] SplitLines(string value)
        {
            return string.IsNullOrEmpty(value) ? new string[0] : value.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
        }

        public static string FirstLine(string value)
        {
            return SplitLines(value).FirstOrDefault() ?? string.Empty;
        }

        public static string SecureStringToString(this SecureString value)
        {
            return FromSecureString(value);
        }

        public static string ConvertToUnsecureString(this SecureString value)
        {
            return FromSecureString(value);
        }

        /// <summary>The text of the secure string, empty when there is none.</summary>
        public static string ToString(SecureString value)
        {
            return FromSecureString(value) ?? string.Empty;
        }

        /// <summary>The text without the double quotes around it ("C:\a b" gives C:\a b).</summary>
        public static string RemoveQuotes(string value)
        {
            if (value == null)
                return null;

            var trimmed = value.Trim();
            return trimmed.Length >= 2 && trimmed[0] == '"' && trimmed[trimmed.Length - 1] == '"' ? trimmed.Substring(1, trimmed.Length - 2) : value;
        }

        /// <summary>The text without the prefix it starts with (ignoring case).</summary>
        public static string TrimStart(string value, string prefix)
        {
            if (value == null || string.IsNullOrEmpty(prefix))
                return value;

            return value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? value.Substring(prefix.Length) : value;
        }

        public static byte[] ToBytes(string value)
        {
            return value == null ? null : Encoding.UTF8.GetBytes(value);
        }

        public static SecureString EmptySecureString
        {
            get
            {
                var secure = new SecureString();
                secure.MakeReadOnly();
                return secure;
            }
        }
    }
}
