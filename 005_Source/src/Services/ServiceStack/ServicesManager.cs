/*
 * Keeps one process-wide ILucidService slot that is filled by registration and read through a
 * static property.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    public static class ServicesManager
    {
		private static ILucidService _lucidService;

		public static ILucidService LucidService => _lucidService;

	    public static void RegisterLucidService(ILucidService lucidService)
	    {
		    // Overwrites any earlier registration. LucidService returns null until this has been
		    // called.
		    _lucidService = lucidService;
	    }

		#region Interface

		public interface ILucidService
	    {
		    IdentityModel.IDaldevelAuthenticationBrowser GetLucidAuthenticationWindow();
	    }

		#endregion
	}
}
