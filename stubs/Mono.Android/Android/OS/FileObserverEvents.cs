// Stand-in for Mono.Android's Android.OS.FileObserverEvents (values as on Android): the events that this host's
// file observer reports.
using System;

namespace Android.OS
{
	[Flags]
	public enum FileObserverEvents
	{
		Modify = 2,
		MovedFrom = 64,
		MovedTo = 128,
		Create = 256,
		Delete = 512,
		AllEvents = 4095
	}
}
