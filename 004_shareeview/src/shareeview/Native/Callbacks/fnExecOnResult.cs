using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnExecOnResult(IntPtr execChannel, IntPtr session, uint status, IntPtr param);
}
