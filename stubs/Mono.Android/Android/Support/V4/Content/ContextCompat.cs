// Stand-in for the Android support library's Android.Support.V4.Content.ContextCompat.
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Support.V4.Content
{
	public static class ContextCompat
	{
		// This host has no compiled resources: no id names a drawable, and the answer is null (the method is nullable).
		public static Drawable GetDrawable(Context context, int id)
		{
			return null;
		}
	}
}
