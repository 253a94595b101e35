/*
 * Fetches the server's diagnostic report as a typed entity.
 */
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public InfoDataEntity<ServerDiagnostic> GetServerDiagnostic()
		{
			return this.GetInfoDataRequest<ServerDiagnostic>("/support/diagnostic");
		}
	}
}
