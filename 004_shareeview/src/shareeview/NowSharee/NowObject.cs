using System;

namespace WaykSharee
{
    internal abstract class NowObject
    {
        // ==================================================
        // Constructors
        // ==================================================
        protected NowObject(IntPtr nowPointer)
        {
            this.NowPointer = nowPointer;
        }

        // ==================================================
        // Properties
        // ==================================================
        public IntPtr NowPointer { get; protected set; }
    }
}
