// Stand-in for Mono.Android's Android.Util.Log: the log lines go to the standard error stream, written as logcat
// writes them.
using System;

namespace Android.Util
{
	public static class Log
	{
		public static int Error(string tag, string msg)
		{
			var line = "E/" + tag + ": " + msg;
			Console.Error.WriteLine(line);
			return line.Length;
		}
	}
}
