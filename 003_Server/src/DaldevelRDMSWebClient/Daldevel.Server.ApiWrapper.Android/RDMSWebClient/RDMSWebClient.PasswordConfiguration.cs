/*
 * Creates, deletes and updates a password configuration. Each call sends the whole configuration
 * object as the body to the same "/password-configuration" route, and create returns a string in
 * Data.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public InfoDataEntity<string> CreatePasswordConfiguration(PasswordConfiguration passwordConfiguration)
		{
			return this.PostRequest<PasswordConfiguration, InfoDataEntity<string>>("/password-configuration", passwordConfiguration);
		}

		public DeleteInfoEntity DeletePasswordConfiguration(PasswordConfiguration passwordConfiguration)
		{
			return this.DeleteRequest<PasswordConfiguration>("/password-configuration", passwordConfiguration);
		}

		public SaveInfoEntity UpdatePasswordConfiguration(PasswordConfiguration passwordConfiguration)
		{
			return this.PutRequest<PasswordConfiguration>("/password-configuration", passwordConfiguration);
		}
	}
}
