using System;

namespace WaykView
{
    /// <summary>
    /// A block of unmanaged memory, such as the pixels a renderer hands to the codec.
    /// </summary>
    public interface IMemoryBuffer : IDisposable
    {
        IntPtr Handle { get; }
        int Size { get; }
    }
}
