using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnDenClientOnStateChange(IntPtr ctx, NowDenState state);
}
