using System;
using Daldevel.Wayk.Native;

namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowCodec : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowCodec(IntPtr sharee) : base(NativeNow.NowSharee_GetCodec(sharee))
        {
        }
        
        // ==================================================
        // Methods
        // ==================================================
        public void Decode(IntPtr dstData, uint dstStep, int x, int y, int width, int height, IntPtr srcData, 
            uint srcSize, ushort codecId)
        {
            NativeNow.NowCodec_Decode(NowPointer, dstData, dstStep, (uint)x, (uint)y, (uint)width, (uint)height,
                srcData, srcSize, codecId);
        }
        
        public void SetSize(UInt32 width, UInt32 height)
        {
            NativeNow.NowCodec_SetSize(NowPointer, width, height);
        }

        public void Reset()
        {
            NativeNow.NowCodec_Reset(NowPointer);
        }
    }
}
