/*
 * Carries the message and status of an operation result, both read from lower-case keys as
 * strings.
 */
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.PasswordManagers
{
	public class PMProOperationResult
	{
		[JsonProperty("message")]
		public string Message { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }
	}
}
