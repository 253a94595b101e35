using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Daldevel.Wayk.Net
{
    /// <summary>
    /// A NUL-terminated UTF-8 copy of a string in unmanaged memory, for the time of a native call.
    /// A null string gives a null pointer.
    /// </summary>
    public sealed class NativeUtf8String : IDisposable
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NativeUtf8String(string value)
        {
            if (value == null)
            {
                return;
            }

            var bytes = Encoding.UTF8.GetBytes(value);
            Ptr = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, Ptr, bytes.Length);
            Marshal.WriteByte(Ptr, bytes.Length, 0);
        }

        // ==================================================
        // Properties
        // ==================================================
        public IntPtr Ptr { get; private set; }

        // ==================================================
        // Methods
        // ==================================================
        public void Dispose()
        {
            if (Ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(Ptr);
                Ptr = IntPtr.Zero;
            }
        }

        public static implicit operator IntPtr(NativeUtf8String value)
        {
            return value.Ptr;
        }
    }
}
