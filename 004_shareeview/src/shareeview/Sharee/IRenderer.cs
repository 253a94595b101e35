using System;
using System.Drawing;

namespace WaykView
{
    /// <summary>
    /// Where the viewer draws the remote surface: the application hands one in. The codec decodes into Buffer
    /// (32-bit pixels, Stride bytes a row), then the viewer tells which rectangle changed.
    /// </summary>
    public interface IRenderer
    {
        IntPtr Buffer { get; }
        uint Height { get; set; }
        uint Stride { get; }
        uint Width { get; set; }

        void InitializeRender(uint width, uint height);
        void Update(Rectangle rectangle);
    }
}
