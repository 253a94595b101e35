using Daldevel.Wayk.Native;
using Daldevel.Wayk.Net;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowApp : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowApp() : base(NativeNow.NowApp_Get())
        {
        }
        
        // ==================================================
        // Getters
        // ==================================================
        public bool GetIsEnterpriseVersion()
        {
            return NativeNow.NowApp_IsEnterpriseVersion(NowPointer);
        }
        
        // ==================================================
        // Setters
        // ==================================================
        public void Release()
        {
            NativeNow.NowApp_Release();
        }

        public void SetDownloadPath(string path)
        {
            using (var pathStr = new NativeUtf8String(path))
            {
                NativeNow.NowApp_SetDownloadPath(NowPointer, pathStr.Ptr);
            }
        }
    
        public int LoadLicense()
        {
            return NativeNow.NowApp_LoadLicense(NowPointer);
        }
    }
}
