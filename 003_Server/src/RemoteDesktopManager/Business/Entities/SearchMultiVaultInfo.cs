using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class SearchMultiVaultInfo
    {
        public Guid[] RepositoryIDs { get; set; }

        public MultiVaultSearchItemParameters SearchParameters { get; set; }
    }
}
