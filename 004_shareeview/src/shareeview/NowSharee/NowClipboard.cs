using System;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowClipboard : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowClipboard(IntPtr channel) : base(channel)
        {
        }
        
        // ==================================================
        // Methods
        // ==================================================
        public void SetCallback(string name, Delegate function)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                NativeNow.NowTie_SetCallback(NowPointer, nameStr.Ptr, WaykMarshaller.GetDelegateAddress(function));
            }
        }

        public void StartChannel()
        {
            NativeNow.NowClipboardChannel_Start(NowPointer);
        }

        public void StopChannel()
        {
            NativeNow.NowClipboardChannel_Stop(NowPointer);
        }
    }
}
