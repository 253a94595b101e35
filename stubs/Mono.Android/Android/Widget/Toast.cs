// Stand-in for Mono.Android's Android.Widget.Toast: this host has no screen; a shown toast is written to the
// standard output stream.
using System;
using Android.Content;

namespace Android.Widget
{
	public class Toast
	{
		private readonly string text;

		private Toast(string text)
		{
			this.text = text;
		}

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast(text);
		}

		public void Show()
		{
			Console.WriteLine("Toast: " + text);
		}
	}
}
