using System;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowAccess : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowAccess(IntPtr sharee): base(NativeNow.NowShared_GetAccessControl(sharee))
        {
        }
        
        // ==================================================
        // Methods
        // ==================================================
        public bool CanEnable(int id)
        {
            return NativeNow.NowAccessControl_CanEnable(NowPointer, (ushort)id);
        }

        public IntPtr GetReasonText(int id, int reason)
        {
            return NativeNow.NowAccessControl_GetReasonText((uint)id, (uint)reason);
        }

        public bool IsEnabled(int id)
        {
            return NativeNow.NowAccessControl_IsEnabled(NowPointer, (ushort)id);
        }

        public void RegisterCallback(string name, Delegate function)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                NativeNow.NowAccessControl_RegisterCallback(NowPointer, nameStr.Ptr, 
                    WaykMarshaller.GetDelegateAddress(function), NowPointer);
            }
        }

        public void SendRequest(int id)
        {
            NativeNow.NowAccessControl_SendRequest(NowPointer, (ushort) id, 0);
        }
    }
}
