using System;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowAuth : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowAuth(IntPtr sharee) : base(NativeNow.NowSharee_GetAuth(sharee))
        {
        }

        // ==================================================
        // Methods
        // ==================================================
        public void Free()
        {
            NativeNow.NowAuth_Free(NowPointer);
        }
        
        public IntPtr GetPfp()
        {
            return NativeNow.NowAuth_GetPfp(NowPointer);
        }
        
        public void Init()
        {
            NativeNow.NowAuth_Init(NowPointer);
        }

        public bool IsSupported(int type)
        {
            return NativeNow.NowAuth_IsSupported(NowPointer, (NowAuthType) type);
        }

        public void RegisterCallback(string name, Delegate function)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                NativeNow.NowAuth_RegisterCallback(NowPointer, nameStr.Ptr, WaykMarshaller.GetDelegateAddress(function),
                    NowPointer);
            }
        }
        
        public void SetPassword(string password)
        {
            using (var passwordStr = new NativeUtf8String(password))
            {
                NativeNow.NowAuth_SetPassword(NowPointer, passwordStr.Ptr);
            }
        }

        public void SetType(int type)
        {
            NativeNow.NowAuth_SetType(NowPointer, (NowAuthType)type);
        }
        
        public void SetUsername(string username)
        {
            using (var usernameStr = new NativeUtf8String(username))
            {
                NativeNow.NowAuth_SetUsername(NowPointer, usernameStr.Ptr);
            }
        }
    }
}
