using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void fnChatOnSync(IntPtr ctx, uint timestamp, uint capabilities, IntPtr friendlyName, NowChatStatus presence, IntPtr statusText);
}
