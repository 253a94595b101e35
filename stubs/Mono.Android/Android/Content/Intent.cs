// Stand-in for Mono.Android's Android.Content.Intent: an action on a URI, or a screen of an application, with
// its string extras.
using System.Collections.Generic;

namespace Android.Content
{
	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";

		private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

		public Intent()
		{
		}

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

		public ComponentName Component { get; set; }

		public Intent SetClassName(Context packageContext, string className)
		{
			Component = new ComponentName(packageContext.ApplicationInfo.PackageName, className);
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			extras[name] = value;
			return this;
		}

		public string GetStringExtra(string name)
		{
			return extras.TryGetValue(name, out var value) ? value : null;
		}

		public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm)
		{
			return pm.ResolveActivity(this);
		}

		public override string ToString()
		{
			return "Intent { act=" + Action + " dat=" + Data + " cmp=" + (Component == null ? null : Component.PackageName + "/" + Component.ClassName) + " }";
		}
	}
}
