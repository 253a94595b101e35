using System;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowKeyboard : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowKeyboard() : base(NativeNow.NowKeyboard_New())
        {
        }
        
        // ==================================================
        // Methods
        // ==================================================
        public void Free()
        {
            NativeNow.NowKeyboard_Free(NowPointer);
        }

        public int Input(byte flags, ushort code)
        {
            int value = (int)((flags << 16) | code);
            return NativeNow.NowKeyboard_Input(NowPointer, (uint)value);
        }

        public void RegisterCallback(string name, Delegate function)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                NativeNow.NowKeyboard_RegisterCallback(NowPointer, nameStr.Ptr, 
                    WaykMarshaller.GetDelegateAddress(function), NowPointer);
            }
        }
    }
}
