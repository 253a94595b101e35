// Stand-in for Mono.Android's Android.Content.PM.PackageInfoFlags.
using System;

namespace Android.Content.PM
{
	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 1
	}
}
