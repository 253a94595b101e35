using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnFileTransferOnCancelReq(IntPtr channel, IntPtr session, IntPtr req);
}
