using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Daldevel.Wayk.Net
{
    /// <summary>
    /// Conversions between managed values and what the native core takes and gives back.
    /// </summary>
    public static class WaykMarshaller
    {
        // ==================================================
        // Methods
        // ==================================================
        public static IntPtr GetDelegateAddress(Delegate function)
        {
            return Marshal.GetFunctionPointerForDelegate(function);
        }

        public static string GetUtf8String(IntPtr value)
        {
            if (value == IntPtr.Zero)
            {
                return null;
            }

            var length = 0;
            while (Marshal.ReadByte(value, length) != 0)
            {
                length++;
            }

            var bytes = new byte[length];
            Marshal.Copy(value, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
