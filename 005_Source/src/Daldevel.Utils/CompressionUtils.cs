using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Daldevel.Utils
{
    /// <summary>
    /// Compresses text (UTF-8, gzip) into Base64 and back.
    /// </summary>
    public static class CompressionUtils
    {
        public static string CompressStringBase64(string value, CompressionUtilsMode mode)
        {
            if (value == null)
            {
                return null;
            }

            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, mode == CompressionUtilsMode.Lite ? CompressionLevel.Fastest : CompressionLevel.Optimal))
                {
                    var data = Encoding.UTF8.GetBytes(value);
                    gzip.Write(data, 0, data.Length);
                }

                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string DecompressBase64AsString(string value, CompressionUtilsMode mode)
        {
            if (value == null)
            {
                return null;
            }

            using (var input = new MemoryStream(Convert.FromBase64String(value)))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
