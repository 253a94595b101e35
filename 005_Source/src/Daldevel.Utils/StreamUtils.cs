using System.IO;
using System.IO.Compression;

namespace Daldevel.Utils
{
    /// <summary>
    /// Stream helpers.
    /// </summary>
    public static class StreamUtils
    {
        /// <summary>
        /// Copies the rest of the source into the destination.
        /// </summary>
        public static void Copy(Stream source, Stream destination)
        {
            source.CopyTo(destination);
        }

        /// <summary>
        /// Compresses the rest of the stream with GZip; the result is positioned at its start.
        /// </summary>
        public static Stream GetCompressedGZipStream(Stream stream)
        {
            var result = new MemoryStream();
            using (var gzip = new GZipStream(result, CompressionMode.Compress, true))
            {
                stream.CopyTo(gzip);
            }

            result.Position = 0;
            return result;
        }

        /// <summary>
        /// Decompresses a GZip stream; the result is positioned at its start.
        /// </summary>
        public static Stream GetUncompressedGZipStream(Stream stream)
        {
            var result = new MemoryStream();
            using (var gzip = new GZipStream(stream, CompressionMode.Decompress, true))
            {
                gzip.CopyTo(result);
            }

            result.Position = 0;
            return result;
        }

        /// <summary>
        /// Reads the rest of the stream.
        /// </summary>
        public static byte[] ToArray(Stream stream)
        {
            if (stream is MemoryStream memoryStream && memoryStream.Position == 0)
            {
                return memoryStream.ToArray();
            }

            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
