// Stand-in for Mono.Android's Android.Runtime.ResourceIdManager: resource ids are fixed here, nothing to update.
namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}
