/*
 * Turns a framed input stream into a MemoryStream positioned at its start. The frame begins with
 * two flags and a masked header that holds an AES IV and key. The rest of the input is then
 * AES-decrypted, inflated, both, or copied as it is, depending on the flags.
 */
using System.IO;
using System.Security.Cryptography;
internal class StreamDecryptor
{
    public static MemoryStream DecryptStream(Stream input)
    {
        MemoryStream memoryStream = null;
        BinaryReader binaryReader = new BinaryReader(input);
        Aes aes = Aes.Create();
        bool useAES = binaryReader.ReadBoolean();
        bool useGzip = binaryReader.ReadBoolean();
        ushort num = binaryReader.ReadUInt16();
        byte[] array = new byte[num];
        binaryReader.Read(array, 0, (int)num);
        byte[] array2 = new byte[4];
        binaryReader.Read(array2, 0, 4);
        // Header bytes are unmasked with a repeating 4-byte key: byte i uses mask byte i % 4, so
        // byte 5 uses mask byte 1.
        for (int num8 = 0; num8 < (int)num; num8++)
        {
            array[num8] = (byte)((int)array[num8] ^ (int)array2[num8 % 4]);
        }
        BinaryReader binaryReader2 = new BinaryReader(new MemoryStream(array, false));
        // The leading string and boolean in the header are read only to move past them.
        binaryReader2.ReadString();
        binaryReader2.ReadBoolean();
        int num4 = (int)binaryReader2.ReadByte();
        byte[] array4 = new byte[num4];
        binaryReader2.Read(array4, 0, num4);
        // The IV and key are loaded even when AES is off, and a length the Aes class rejects
        // throws here.
        aes.IV = array4;
        int num5 = (int)binaryReader2.ReadByte();
        byte[] array3 = new byte[num5];
        binaryReader2.Read(array3, 0, num5);
        aes.Key = array3;
        memoryStream = new MemoryStream();
        if (useAES)
        {
            // Decryption runs before inflation, so compressed data must have been encrypted after
            // it was compressed.
            using (CryptoStream cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                if (useGzip)
                {
                    Inflater.Inflate(cryptoStream, memoryStream);
                }
                else
                {
                    StreamDecryptor.Copy(cryptoStream, memoryStream);
                }
            }
        }
        else if (useGzip)
        {
            Inflater.Inflate(input, memoryStream);
        }
        else
        {
            StreamDecryptor.Copy(input, memoryStream);
        }
        // The stream is rewound so callers read from the first decoded byte.
        memoryStream.Position = 0L;
        return memoryStream;
    }
    private static void Copy(Stream inputStream, Stream outputStream)
    {
        // Copies in 4096-byte chunks until Read returns zero.
        byte[] buffer = new byte[4096];
        while (true)
        {
            int num = inputStream.Read(buffer, 0, buffer.Length);
            if (num <= 0)
            {
                break;
            }
            outputStream.Write(buffer, 0, num);
        }
    }
    internal static int MapCode(int code)
    {
        // Six codes map to fixed values; for example, 38 gives -54, and any other code gives -1.
        switch (code)
        {
        case 27:
            return 8;
        case 31:
            return 52;
        case 33:
            return 7;
        case 34:
            return 6;
        case 38:
            return -54;
        case 41:
            return 49;
        default:
            return -1;
        }
    }
}
