using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnAccessControlOnFailure(IntPtr ctx, IntPtr access, ushort id, ushort reason);
}
