/*
 * Supplies numeric constants and typed arrays from embedded, encoded binary data. The first use of
 * any Get method creates the single DataTables instance. That instance opens a manifest resource
 * whose name comes from Unscramble, passes it through StreamDecryptor.DecryptStream, and reads
 * four masked tables of int, long, float and double values. DeserializeArray sends a separate byte
 * blob through the same decryption step and rebuilds one array from a type name, a length and an
 * element code.
 */
using System;
using System.IO;
using System.Reflection;
internal class ResourceTables
{
    private delegate string ResourceNameProvider();
    /// <summary>
    /// The index selects a slot in a table built by ReadTables. An out-of-range index throws. A
    /// table whose stored count was zero or less stays null, so any lookup into it throws
    /// NullReferenceException.
    /// </summary>
    public static int GetInt32(int index)
    {
        return ResourceTables.DataTables.Instance.Int32Values[index];
    }
    public static long GetInt64(int index)
    {
        return ResourceTables.DataTables.Instance.Int64Values[index];
    }
    public static float GetSingle(int index)
    {
        return ResourceTables.DataTables.Instance.SingleValues[index];
    }
    public static double GetDouble(int index)
    {
        return ResourceTables.DataTables.Instance.DoubleValues[index];
    }
    public static Array DeserializeArray(byte[] data)
    {
        // The decrypted stream is disposed in the finally block whether ReadArray returns or
        // throws.
        MemoryStream a = StreamDecryptor.DecryptStream(new MemoryStream(data));
        try
        {
            return ResourceTables.DataTables.ReadArray(a);
        }
        finally
        {
            if (a != null)
            {
                ((IDisposable)a).Dispose();
            }
        }
    }
    public static string Unscramble()
    {
        // Each character is XORed with 'w', walking from the last index to the first; the order
        // does not change the result because every character is handled on its own.
        char[] array = "#65;2$".ToCharArray();
        int num = array.Length;
        while (--num >= 0)
        {
            array[num] = (char)(array[num] ^ 'w');
        }
        return new string(array);
    }
    private sealed class DataTables
    {
        /// <summary>
        /// This field is declared before Instance, so it is already set when static initialization
        /// runs the DataTables constructor, which calls it.
        /// </summary>
        private static readonly ResourceTables.ResourceNameProvider resourceNameProvider = new ResourceTables.ResourceNameProvider(Unscramble);
        public static readonly ResourceTables.DataTables Instance = new ResourceTables.DataTables();
        internal int[] Int32Values;
        internal long[] Int64Values;
        internal float[] SingleValues;
        internal double[] DoubleValues;
        private DataTables()
        {
            // GetManifestResourceStream yields null when no resource has this name, and decryption
            // then throws before any table is read.
            MemoryStream stream = StreamDecryptor.DecryptStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceNameProvider()));
            this.ReadTables(stream);
        }
        private void ReadTables(Stream input)
        {
            BinaryReader binaryReader = new BinaryReader(input);
            // Each section starts with a count XORed with its own constant. A decoded count of
            // zero or less leaves that table null and reads no elements.
            int num = binaryReader.ReadInt32() ^ 497157771;
            if (num > 0)
            {
                this.Int32Values = new int[num];
                // Elements fill from the highest index down, so with three entries the stored
                // values land in slots 2, 1 and 0 in that order.
                while (--num >= 0)
                {
                    this.Int32Values[num] = binaryReader.ReadInt32() ^ 886758963;
                }
            }
            num = binaryReader.ReadInt32() ^ 0x630AEF70;
            if (num > 0)
            {
                this.Int64Values = new long[num];
                while (--num >= 0)
                {
                    // The mask is a positive int widened to long, so only the low 32 bits of each
                    // value are changed.
                    this.Int64Values[num] = binaryReader.ReadInt64() ^ 1942737729;
                }
            }
            num = binaryReader.ReadInt32() ^ 1579639054;
            if (num > 0)
            {
                this.SingleValues = new float[num];
                while (--num >= 0)
                {
                    // Floating-point values are read exactly as stored, with no mask.
                    this.SingleValues[num] = binaryReader.ReadSingle();
                }
            }
            num = binaryReader.ReadInt32() ^ 1637526342;
            if (num > 0)
            {
                this.DoubleValues = new double[num];
                while (--num >= 0)
                {
                    this.DoubleValues[num] = binaryReader.ReadDouble();
                }
            }
        }
        internal static Array ReadArray(MemoryStream input)
        {
            BinaryReader binaryReader = new BinaryReader(input);
            // The layout is a type name, a masked element count, a one-byte element code, and then
            // the elements.
            string text = binaryReader.ReadString();
            int num2 = binaryReader.ReadInt32() ^ 2053582566;
            byte byte3 = binaryReader.ReadByte();
            // The type is resolved with throwOnError set, so an unknown name throws even for codes
            // 1 and 2, which never use the type.
            Type type = Type.GetType(text, true);
            // Code 1 returns raw bytes and code 2 returns characters; both are read in one call
            // without Array.CreateInstance.
            if (byte3 == 1)
            {
                byte[] array = new byte[num2];
                binaryReader.Read(array, 0, num2);
                return array;
            }
            if (byte3 == 2)
            {
                return binaryReader.ReadChars(num2);
            }
            Array result = Array.CreateInstance(type, num2);
            DataTables.ReadElements(byte3, result, num2, binaryReader);
            return result;
        }
        private static void ReadElements(byte elementCode, Array target, int count, BinaryReader reader)
        {
            // The code is checked again for each element. An unknown code throws
            // InvalidOperationException on the first element, while a count of zero returns
            // without checking the code.
            object value;
            for (int i = 0; i < count; i++)
            {
                switch (elementCode)
                {
                default:
                    throw new InvalidOperationException();
                case 3:
                    value = reader.ReadBoolean();
                    break;
                case 4:
                    value = reader.ReadDouble();
                    break;
                case 5:
                    value = reader.ReadInt16();
                    break;
                case 6:
                    value = reader.ReadInt32();
                    break;
                case 7:
                    value = reader.ReadInt64();
                    break;
                case 8:
                    value = reader.ReadSByte();
                    break;
                case 9:
                    value = reader.ReadSingle();
                    break;
                case 10:
                    value = reader.ReadUInt16();
                    break;
                case 11:
                    value = reader.ReadUInt32();
                    break;
                case 12:
                    value = reader.ReadUInt64();
                    break;
                case 13:
                    value = reader.ReadDecimal();
                    break;
                }
                // SetValue stores each boxed value into the array created for the named type, so
                // the type read for the code must fit that element type or SetValue throws.
                target.SetValue(value, i);
            }
        }
    }
}
