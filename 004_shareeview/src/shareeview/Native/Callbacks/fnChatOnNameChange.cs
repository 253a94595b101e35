using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void fnChatOnNameChange(IntPtr ctx, uint timestamp, IntPtr friendlyName);
}
