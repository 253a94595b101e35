using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnExecOnOutput(IntPtr execChannel, IntPtr session, IntPtr output, uint length, bool eof, IntPtr param);
}
