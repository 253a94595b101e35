/*
 * Groups an operation's name with its password details and its result, which are nested objects
 * rather than strings.
 */
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.PasswordManagers
{
	public class PMProPasswordOperation
	{
		[JsonProperty("Details")]
		public PMProPasswordDetail Details { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("result")]
		public PMProOperationResult Result { get; set; }
	}
}
