/*
 * Top-level JSON object whose single operation key leads to the details and the result.
 */
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.PasswordManagers
{
	public class PMProPasswordResponse
	{
		[JsonProperty("operation")]
		public PMProPasswordOperation Operation { get; set; }
	}
}
