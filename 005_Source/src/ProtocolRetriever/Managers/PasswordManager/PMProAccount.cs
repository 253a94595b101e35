/*
 * Holds one account record deserialized by Newtonsoft, with every value kept as a string.
 */
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.PasswordManagers
{
	public class PMProAccount
	{
		/// <summary>
		/// The JSON key contains a space, so this attribute is needed for the key to match.
		/// </summary>
		[JsonProperty("ACCOUNT ID")]
		public string AccountID { get; set; }

		[JsonProperty("ACCOUNT NAME")]
		public string AccountName { get; set; }

		[JsonProperty("ISFAVPASS")]
		public string IsFavPass { get; set; }

		[JsonProperty("PASSWDID")]
		public string PasswordID { get; set; }

		[JsonProperty("PASSWORD STATUS")]
		public string PasswordStatus { get; set; }
	}
}
