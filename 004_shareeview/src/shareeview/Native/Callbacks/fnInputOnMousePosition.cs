using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnInputOnMousePosition(IntPtr ctx, IntPtr input, byte flags, short x, short y);
}
