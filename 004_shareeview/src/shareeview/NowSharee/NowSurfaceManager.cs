using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Daldevel.Wayk.Native;
    
namespace WaykSharee
{
    #pragma warning disable CS1591
    internal class NowSurfaceManager : NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        public NowSurfaceManager(IntPtr sharee) : base(NativeNow.NowShared_GetSurfaceManager(sharee))
        {
        }
        
        // ==================================================
        // Methods
        // ==================================================
        public IntPtr GetSurface(ushort id)
        {
            return NativeNow.NowSurfaceManager_GetSurface(NowPointer, id);
        }

        public int GetSurfaceCount()
        {
            return NativeNow.NowSurfaceManager_GetSurfaceCount(NowPointer);
        }

        public ushort GetSurfaceId()
        {
            return NativeNow.NowSurfaceManager_GetSurfaceId(NowPointer);
        }

        public List<NowSurfaceDefStruct> GetSurfaces()
        {
            var surfaces = new List<NowSurfaceDefStruct>();

            for (int i = 0; i < GetSurfaceCount(); i++)
            {
                surfaces.Add((NowSurfaceDefStruct) Marshal.PtrToStructure(NativeNow.NowSurfaceManager_GetSurface(NowPointer, (ushort) i), 
                    typeof(NowSurfaceDefStruct)));
            }

            return surfaces;
        }

        public int SetSurface(ushort index)
        {
            return NativeNow.NowSurfaceManager_SelectSurface(NowPointer, index);
        }
    }
}
