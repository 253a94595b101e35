using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnShareeChannelOpen(IntPtr ctx, IntPtr name, uint id, IntPtr iface);
}
