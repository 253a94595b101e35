using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Time-based one-time passwords (RFC 6238, as Google Authenticator computes them): the shared secret is kept in
    /// Base32 and the code of a moment is the HMAC-SHA1 of the current time step, cut to six digits.
    /// </summary>
    public static class GoogleAuthenticatorManager
    {
        private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        private const int CodeDigits = 6;

        private const int SecretLength = 10;

        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A new random shared secret (80 bits), in Base32.
        /// </summary>
        public static string GenerateSecret()
        {
            var secret = new byte[SecretLength];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(secret);
            }

            return ToBase32(secret);
        }

        /// <summary>
        /// The code of the current time step for the secret; a time step lasts <paramref name="intervalMinutes"/> minutes.
        /// </summary>
        public static string GetPassword(string secret, int intervalMinutes)
        {
            return GetPassword(secret, intervalMinutes, DateTime.UtcNow);
        }

        /// <summary>
        /// Whether the code is the one the Google Authenticator app shows for the secret: the code of the current
        /// 30-second time step, or of the step before or after it (clocks drift).
        /// </summary>
        public static bool IsValidCode(string secret, string code)
        {
            if (string.IsNullOrEmpty(secret) || string.IsNullOrEmpty(code))
            {
                return false;
            }

            long counter = (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds / 30;
            for (long step = counter - 1; step <= counter + 1; step++)
            {
                if (string.Equals(GetCode(secret, step), code.Trim(), StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }

        private static string GetPassword(string secret, int intervalMinutes, DateTime utcNow)
        {
            long step = Math.Max(1, intervalMinutes) * 60L;
            return GetCode(secret, (long)(utcNow - UnixEpoch).TotalSeconds / step);
        }

        private static string GetCode(string secret, long counter)
        {
            byte[] message = BitConverter.GetBytes(counter);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(message);
            }

            byte[] hash;
            using (var hmac = new HMACSHA1(FromBase32(secret)))
            {
                hash = hmac.ComputeHash(message);
            }

            int offset = hash[hash.Length - 1] & 0x0F;
            int binary = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];

            return (binary % 1000000).ToString(new string('0', CodeDigits));
        }

        private static byte[] FromBase32(string text)
        {
            string value = (text ?? string.Empty).TrimEnd('=').Replace(" ", string.Empty).ToUpperInvariant();
            var result = new byte[value.Length * 5 / 8];
            int buffer = 0;
            int bits = 0;
            int index = 0;

            foreach (char c in value)
            {
                int digit = Base32Alphabet.IndexOf(c);
                if (digit < 0)
                {
                    throw new FormatException("The secret is not in Base32.");
                }

                buffer = (buffer << 5) | digit;
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    result[index++] = (byte)(buffer >> bits);
                }
            }

            return result;
        }

        private static string ToBase32(byte[] data)
        {
            var result = new StringBuilder();
            int buffer = 0;
            int bits = 0;

            foreach (byte b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    bits -= 5;
                    result.Append(Base32Alphabet[(buffer >> bits) & 0x1F]);
                }
            }

            if (bits > 0)
            {
                result.Append(Base32Alphabet[(buffer << (5 - bits)) & 0x1F]);
            }

            return result.ToString();
        }
    }
}
