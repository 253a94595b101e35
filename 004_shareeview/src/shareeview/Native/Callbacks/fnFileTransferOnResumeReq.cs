using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnFileTransferOnResumeReq(IntPtr channel, IntPtr session, IntPtr req);
}
