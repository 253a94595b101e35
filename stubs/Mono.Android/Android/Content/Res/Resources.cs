// Stand-in for Mono.Android's Android.Content.Res.Resources: this host has no compiled application resources.
namespace Android.Content.Res
{
	public class Resources
	{
		internal Resources()
		{
		}

		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		/// <summary>
		/// The string array resource of the id; this host has none, so it is empty.
		/// </summary>
		public string[] GetStringArray(int id)
		{
			return new string[0];
		}
	}
}
