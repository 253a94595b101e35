using System;

namespace WaykView
{
    public class UnmanagedMemoryBuffer : IMemoryBuffer
    {
        // ==================================================
        // Methods
        // ==================================================
        public static IMemoryBuffer NewInstance(int size)
        {
            if (size <= 0)
            {
                return null;
            }
            
            UnmanagedMemoryBuffer instance = new UnmanagedMemoryBuffer();
            instance.Size = size;
            instance.Handle = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            
            if (instance.Handle == IntPtr.Zero)
            {
                return null;
            }

            return instance;
        }

        public void Dispose()
        {
            if (Handle == IntPtr.Zero)
            {
                return;
            }

            System.Runtime.InteropServices.Marshal.FreeHGlobal(Handle);
            Handle = System.IntPtr.Zero;
            Size = 0;
        }
        
        // ==================================================
        // Properties
        // ==================================================
        public IntPtr Handle { get; private set; }
        public object Lock { get; private set; }
        public int Size { get; private set; }
        
        // ==================================================
        // Constructors
        // ==================================================
        private UnmanagedMemoryBuffer()
        {
            this.Lock = new object();
        }
    }
}
