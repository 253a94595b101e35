using System.IO;
using System.IO.Compression;
internal static class Inflater
{
    public static void Inflate(Stream input, Stream output)
    {
        using (DeflateStream deflateStream = new DeflateStream(input, CompressionMode.Decompress, true))
        {
            deflateStream.CopyTo(output);
        }
    }
}
