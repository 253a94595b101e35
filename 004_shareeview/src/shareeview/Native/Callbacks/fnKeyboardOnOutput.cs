using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnKeyboardOnOutput(IntPtr ctx, IntPtr keyboard, uint output);
}
