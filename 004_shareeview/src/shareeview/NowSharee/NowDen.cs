using System;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowDen : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowDen() : base(NativeNow.NowDenClient_Get())
        {
        }

        // ==================================================
        // Methods
        // ==================================================
        public void EditEnter()
        {
            NativeNow.NowDenClient_EditEnter(NowPointer);
        }

        public bool EditLeave()
        {
            return NativeNow.NowDenClient_EditLeave(NowPointer);
        }

        public void RegisterCallback(string name, Delegate function)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                NativeNow.NowDenClient_RegisterCallback(NowPointer, nameStr.Ptr,
                    WaykMarshaller.GetDelegateAddress(function), NowPointer);
            }
        }

        public int SetEnabled(bool enabled)
        {
            return NativeNow.NowDenClient_SetEnabled(NowPointer, enabled);
        }

        public int SetOnDemand(bool onDemand)
        {
            return NativeNow.NowDenClient_SetOnDemand(NowPointer, onDemand);
        }

        public void SetSettings(IntPtr settings)
        {
            NativeNow.NowDenClient_SetSettings(NowPointer, settings);
        }

        public int SetUrl(string url)
        {
            using (var urlStr = new NativeUtf8String(url))
            {
                return NativeNow.NowDenClient_SetUrl(NowPointer, urlStr.Ptr);
            }
        }

        public int Start()
        {
            return NativeNow.NowDenClient_Start(NowPointer);
        }
    }
}
