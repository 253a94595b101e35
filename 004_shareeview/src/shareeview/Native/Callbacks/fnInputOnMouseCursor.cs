using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnInputOnMouseCursor(IntPtr ctx, IntPtr input, IntPtr cursor);
}
