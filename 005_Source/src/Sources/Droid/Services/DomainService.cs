/*
 * Exposes user name and domain handling through IDomainService by passing each call, out
 * parameters included, straight to DomainManager. The parsing rules and the handling of null or
 * empty names are therefore the manager's, and the class holds no state.
 */
using Daldevel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class DomainService : IDomainService
	{
		public string ServiceName
		{
			get
			{
				return "DomainService";
			}
		}

		public bool ContainsDomain(string username)
		{
			return DomainManager.ContainsDomain(username);
		}

		public string EnsureDomain(string userName, string domain)
		{
			return DomainManager.EnsureDomain(userName, domain);
		}

		public string GetDomain(string userName)
		{
			return DomainManager.GetDomain(userName);
		}

		public string GetUserFullName(string domain, string username)
		{
			return DomainManager.GetUserFullName(domain, username);
		}

		public bool SplitDomainAndUserName(string fullUserName, out string userName, out string domain)
		{
			return DomainManager.SplitDomainAndUserName(fullUserName, out userName, out domain);
		}

		public string TrimDomain(string userName)
		{
			return DomainManager.TrimDomain(userName);
		}
	}
}
