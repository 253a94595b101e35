using System;
using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowSettings : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowSettings() : base(NativeNow.NowSettings_New(0, IntPtr.Zero))
        {
        }
        
        // ==================================================
        // Methods
        // ==================================================
        public string GetTargetHostName()
        {
            var s = NativeNow.NowSettings_GetTargetHostname(NowPointer);
            return WaykMarshaller.GetUtf8String(s);
        }

        public int GetTargetPort()
        {
            return (int) NativeNow.NowSettings_GetTargetPort(NowPointer);
        }

        public void SetTargetHostName(string host)
        {
            using (var hostStr = new NativeUtf8String(host))
            {
                NativeNow.NowSettings_SetTargetHostname(NowPointer, hostStr.Ptr);
            }
        }

        public void SetPreferRelay(bool preferRelay)
        {
            NativeNow.NowSettings_SetPreferRelay(NowPointer, preferRelay);
        }

        public bool GetPreferRelay()
        {
            return NativeNow.NowSettings_GetPreferRelay(NowPointer);
        }

        public void SetQualityMode(int mode)
        {
            NativeNow.NowSettings_SetQualityMode(NowPointer, (NowQualityMode) mode);
        }

        public void SetLoggingLevel(uint val)
        {
            NativeNow.NowSettings_SetLoggingLevel(NowPointer, val);
        }

        public string GetTargetId()
        {
            return WaykMarshaller.GetUtf8String(NativeNow.NowSettings_GetTargetId(NowPointer));
        }

        public void SetTargetId(string val)
        {
            using (var valStr = new NativeUtf8String(val))
            {
                NativeNow.NowSettings_SetTargetId(NowPointer, valStr.Ptr);
            }
        }

        public void SetTargetPort(uint val)
        {
            NativeNow.NowSettings_SetTargetPort(NowPointer, val);
        }

        public void SetTargetPassword(string val)
        {
            using (var valStr = new NativeUtf8String(val))
            {
                NativeNow.NowSettings_SetTargetPassword(NowPointer, valStr.Ptr);
            }
        }

        public uint GetQualityMode()
        {
            return (uint) NativeNow.NowSettings_GetQualityMode(NowPointer);
        }

        public uint GetLoggingLevel()
        {
            return NativeNow.NowSettings_GetLoggingLevel(NowPointer);
        }
    }
}
