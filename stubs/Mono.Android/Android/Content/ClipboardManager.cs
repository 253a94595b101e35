// Stand-in for Mono.Android's Android.Content.ClipboardManager: the device's clipboard, held in memory.
namespace Android.Content
{
	public class ClipboardManager : Java.Lang.Object
	{
		private ClipData primaryClip;

		internal ClipboardManager()
		{
		}

		public bool HasPrimaryClip
		{
			get { return PrimaryClip != null; }
		}

		public ClipData PrimaryClip
		{
			get { lock (this) return primaryClip; }
			set { lock (this) primaryClip = value; }
		}
	}
}
