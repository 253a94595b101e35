using System;
using System.Runtime.InteropServices;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;
    
namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowPfp : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowPfp(IntPtr pfp) : base(pfp)
        {
        
        }
        
        // ==================================================
        // Methods
        // ==================================================
        public string GetQuestion()
        {
            return Marshal.PtrToStringAnsi(NativeNow.NowPfp_GetQuestion(NowPointer));
        }
        
        public void RegisterCallback(string name, Delegate function)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                NativeNow.NowPfp_RegisterCallback(NowPointer, nameStr.Ptr, WaykMarshaller.GetDelegateAddress(function),
                    NowPointer);
            }
        }

        public void SetAnswer(string answer)
        {
            using (var answerStr = new NativeUtf8String(answer))
            {
                NativeNow.NowPfp_SetAnswer(NowPointer, answerStr.Ptr);
            }
        }

        public void SetFriendlyName(string name)
        {
            using (var nameStr = new NativeUtf8String(name))
            {
                NativeNow.NowPfp_SetFriendlyName(NowPointer, nameStr.Ptr);
            }
        }

        public void SetFriendlyText(string text)
        {
            using (var textStr = new NativeUtf8String(text))
            {
                NativeNow.NowPfp_SetFriendlyText(NowPointer, textStr.Ptr);
            }
        }
    }
}
