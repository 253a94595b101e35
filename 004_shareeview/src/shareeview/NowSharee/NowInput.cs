using System;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowInput : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowInput(IntPtr sharee) : base(NativeNow.NowShared_GetInput(sharee))
        {
        }

        // ==================================================
        // Methods
        // ==================================================
        public void Free()
        {
            NativeNow.NowInput_Free(NowPointer);
        }

        public bool GetViewOnlyMode()
        {
            return !NativeNow.NowInput_IsEnabled(NowPointer);
        }

        public void RegisterCallback(string name, Delegate function)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                NativeNow.NowInput_RegisterCallback(NowPointer, nameStr.Ptr, WaykMarshaller.GetDelegateAddress(function),
                    NowPointer);
            }
        }

        public void SetViewOnlyMode()
        {
            NativeNow.NowInput_ToggleViewOnlyMode(NowPointer);
        }

        public uint GetVirtualKeyCodeFromKeyCode(uint keycode, uint flags)
        {
            return NativeNow.NowTie_GetVirtualKeyCodeFromKeyCode(keycode, flags);
        }
    }
}
