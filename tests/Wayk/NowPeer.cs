using System.Runtime.InteropServices;

namespace Daldevel.Tests.Wayk
{
	/// <summary>The peer of the Wayk Now stand-in (stubs/NowNative): set it up, read what it received.</summary>
	static class NowPeer
	{
		[DllImport("NowNative", EntryPoint = "NowStub_SetPeer", CallingConvention = CallingConvention.Cdecl)]
		public static extern void SetPeer(string id, string username, string password, string folder, uint rights);

		[DllImport("NowNative", EntryPoint = "NowStub_SetScreen", CallingConvention = CallingConvention.Cdecl)]
		public static extern void SetScreen(ushort width, ushort height, uint[] pixels);

		[DllImport("NowNative", EntryPoint = "NowStub_GetPeerValue", CallingConvention = CallingConvention.Cdecl)]
		public static extern int Get(string name);
	}
}
