using System;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowCapabilities : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowCapabilities() : base(IntPtr.Zero)
        {
        
        }
        
        // ==================================================
        // Methods
        // ==================================================
        public IntPtr GetInputActionDef(IntPtr capabilities, ushort code)
        {
            return NativeNow.NowCapabilities_GetInputActionDef(capabilities, (NowInputAction) code);
        }
    }
}
