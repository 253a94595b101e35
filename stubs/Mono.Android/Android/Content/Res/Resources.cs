// Stand-in for Mono.Android's Android.Content.Res.Resources: this host has no compiled application resources.
namespace Android.Content.Res
{
	public class Resources
	{
		internal Resources()
		{
		}
	}
}
