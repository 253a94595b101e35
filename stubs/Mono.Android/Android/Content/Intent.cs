// Stand-in for Mono.Android's Android.Content.Intent: an action on a URI.
namespace Android.Content
{
	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(string action)
		{
			Action = action;
		}

		internal System.Collections.Generic.List<string> Categories { get; } = new System.Collections.Generic.List<string>();

		public Intent AddCategory(string category)
		{
			Categories.Add(category);
			return this;
		}

		internal string Action { get; private set; }

		internal Android.Net.Uri Data { get; private set; }

		public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm)
		{
			return pm.ResolveActivity(this);
		}

		public override string ToString()
		{
			return "Intent { act=" + Action + " dat=" + Data + " }";
		}
	}
}
