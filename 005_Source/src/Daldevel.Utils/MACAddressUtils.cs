using System.Globalization;

namespace Daldevel.Utils
{
    /// <summary>
    /// MAC addresses written as text.
    /// </summary>
    public static class MACAddressUtils
    {
        /// <summary>
        /// Reads a MAC address of 6 bytes written in hexadecimal, the bytes separated by colons or dashes
        /// ("01:23:45:67:89:AB") or not separated ("0123456789AB").
        /// </summary>
        public static bool TryConvertToByteArray(string macAddress, out byte[] bytes)
        {
            bytes = null;
            if (string.IsNullOrWhiteSpace(macAddress))
            {
                return false;
            }

            var text = macAddress.Trim();
            string[] parts;
            if (text.IndexOf(':') >= 0 || text.IndexOf('-') >= 0)
            {
                parts = text.Split(':', '-');
            }
            else if (text.Length == 12)
            {
                parts = new string[6];
                for (var i = 0; i < 6; i++)
                {
                    parts[i] = text.Substring(i * 2, 2);
                }
            }
            else
            {
                return false;
            }

            if (parts.Length != 6)
            {
                return false;
            }

            var result = new byte[6];
            for (var i = 0; i < 6; i++)
            {
                if (parts[i].Length == 0 || parts[i].Length > 2 || !byte.TryParse(parts[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result[i]))
                {
                    return false;
                }
            }

            bytes = result;
            return true;
        }
    }
}
