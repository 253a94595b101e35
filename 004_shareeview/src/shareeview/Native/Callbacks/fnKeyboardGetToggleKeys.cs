using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate ushort fnKeyboardGetToggleKeys(IntPtr ctx, IntPtr keyboard);
}
