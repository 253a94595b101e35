using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void fnChatOnText(IntPtr ctx, byte flags, uint timestamp, uint messageId, IntPtr text);
}
