using System;
using System.Drawing;
using System.Runtime.InteropServices;
using WaykView;

namespace Daldevel.Tests.Wayk
{
	/// <summary>Draws the remote surface into unmanaged memory, as the application's view does.</summary>
	sealed class TestRenderer : IRenderer, IDisposable
	{
		IMemoryBuffer buffer;

		public IntPtr Buffer => buffer.Handle;
		public uint Height { get; set; }
		public uint Stride => Width * 4;
		public uint Width { get; set; }
		public Rectangle Updated { get; private set; }

		public void InitializeRender(uint width, uint height)
		{
			buffer?.Dispose();
			buffer = UnmanagedMemoryBuffer.NewInstance((int)(width * height * 4));
		}

		public void Update(Rectangle rectangle) => Updated = rectangle;

		public uint[] Pixels()
		{
			var pixels = new int[buffer.Size / 4];
			Marshal.Copy(buffer.Handle, pixels, 0, pixels.Length);
			return Array.ConvertAll(pixels, p => (uint)p);
		}

		public void Dispose() => buffer?.Dispose();
	}
}
