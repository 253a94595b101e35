/*
 * Wraps the single password string taken from a JSON details object.
 */
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.PasswordManagers
{
	public class PMProPasswordDetail
	{
		[JsonProperty("PASSWORD")]
		public string Password { get; set; }
	}
}
