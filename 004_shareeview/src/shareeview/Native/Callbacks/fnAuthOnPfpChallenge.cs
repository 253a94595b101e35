using System;
using System.Runtime.InteropServices;

namespace Daldevel.Wayk.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int fnAuthOnPfpChallenge(IntPtr ctx, IntPtr pfp, IntPtr challenge);
}
