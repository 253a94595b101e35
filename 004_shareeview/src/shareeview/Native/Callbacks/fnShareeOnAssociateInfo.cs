using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnShareeOnAssociateInfo(IntPtr ctx, IntPtr sharee, IntPtr info);
}
