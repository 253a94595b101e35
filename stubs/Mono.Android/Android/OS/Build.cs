// Stand-in for Mono.Android's Android.OS.Build: this host is an Android 11 emulator image for the machine's own
// processor architecture.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Android.OS
{
	public static class Build
	{
		public const string Brand = "google";
		public const string Manufacturer = "Google";

		public static string CpuAbi
		{
			get { return SupportedAbis[0]; }
		}

		public static string CpuAbi2
		{
			get { return SupportedAbis.Count > 1 ? SupportedAbis[1] : string.Empty; }
		}

		public static string Model
		{
			get { return "sdk_gphone_" + CpuAbi.Split('-')[0]; }
		}

		public static string Product
		{
			get { return Model; }
		}

		public static IList<string> SupportedAbis
		{
			get
			{
				switch (RuntimeInformation.ProcessArchitecture)
				{
					case Architecture.Arm64:
						return new[] { "arm64-v8a", "armeabi-v7a", "armeabi" };
					case Architecture.Arm:
						return new[] { "armeabi-v7a", "armeabi" };
					case Architecture.X86:
						return new[] { "x86" };
					default:
						return new[] { "x86_64", "x86" };
				}
			}
		}

		public static class VERSION
		{
			public const string Release = "11";
			public const string Sdk = "30";
			public const int SdkInt = 30;
		}
	}
}
