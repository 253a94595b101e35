using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnShareeVerifyCertificate(IntPtr ctx, IntPtr cert, uint result, uint flags);
}
