using System;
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
    }
}
