/*
 * Reads a repository's name and reads or replaces its role and user assignments. Each route embeds
 * the repository id, formatted with the invariant culture so the thread's culture cannot change
 * the path. The roles route and the users route are each shared by the read call and the replace
 * call.
 */
using System;
using System.Globalization;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public InfoDataEntity<string> GetRepositoryName(Guid repositoryID)
		{
			return this.GetInfoDataRequest<string>(string.Format(CultureInfo.InvariantCulture, "/repositories/{0}/name", repositoryID));
		}

		public InfoMultipleDataEntity<RepositoryAssignmentEntity> GetRepositoryRoles(Guid repositoryId)
		{
			return this.GetInfoMultipleDataRequest<RepositoryAssignmentEntity>(string.Format(CultureInfo.InvariantCulture, "/security/repositories/{0}/roles", repositoryId));
		}

		public InfoMultipleDataEntity<RepositoryAssignmentEntity> GetRepositoryUsers(Guid repositoryId)
		{
			return this.GetInfoMultipleDataRequest<RepositoryAssignmentEntity>(string.Format(CultureInfo.InvariantCulture, "/security/repositories/{0}/users", repositoryId));
		}

		public InfoDataEntity<RemoteDesktopManager.SaveResult> SaveRepositoryRoles(Guid repositoryId, RepositoryAssignmentEntity[] roleAssignment)
		{
			// Sends the full array of role assignments as the PUT body to the route
			// GetRepositoryRoles reads, and returns the server's SaveResult in Data.
			return this.PutRequest<RepositoryAssignmentEntity[], InfoDataEntity<RemoteDesktopManager.SaveResult>>(string.Format(CultureInfo.InvariantCulture, "/security/repositories/{0}/roles", repositoryId), roleAssignment);
		}

		public InfoDataEntity<RemoteDesktopManager.SaveResult> SaveRepositoryUsers(Guid repositoryId, RepositoryAssignmentEntity[] userAssignment)
		{
			// Same as SaveRepositoryRoles, but for the users route.
			return this.PutRequest<RepositoryAssignmentEntity[], InfoDataEntity<RemoteDesktopManager.SaveResult>>(string.Format(CultureInfo.InvariantCulture, "/security/repositories/{0}/users", repositoryId), userAssignment);
		}
	}
}
