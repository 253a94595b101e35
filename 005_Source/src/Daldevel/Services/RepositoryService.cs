/*
 * Forwards repository listing, lookup, saving and deletion to the RepositoryManager type, keeping
 * no state of its own. Repository identity is mixed in type: DefaultRepositoryIDString and
 * RepositoryID are strings, while GlobalRepositoryID and NoneRepositoryID are Guids. Comparisons
 * across them need a conversion.
 */
using System;

using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Services;

using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class RepositoryService : IRepositoryService
    {
        public string ServiceName => k.a(11099);

        public string DefaultRepositoryIDString
        {
            get { return RepositoryManager.DefaultRepositoryIDString; }
        }

        public Guid GlobalRepositoryID
        {
            get { return RepositoryManager.GlobalRepositoryID; }
        }

        public bool IsSupported
        {
            get { return RepositoryManager.IsSupported; }
        }

        public Guid NoneRepositoryID
        {
            get { return RepositoryManager.NoneRepositoryID; }
        }

        public string RepositoryID
        {
            get { return RepositoryManager.RepositoryID; }
        }

        /// <summary>
        /// newRepositoryID is nullable and passed on as is, so any handling of null happens in the
        /// manager.
        /// </summary>
        public bool DeleteRepository(Guid repositoryID, Guid? newRepositoryID)
        {
            return RepositoryManager.DeleteRepository(repositoryID, newRepositoryID);
        }

        public RepositoryEntity[] GetAllRepositories()
        {
            return RepositoryManager.GetAllRepositories();
        }

        public bool IsRepositoryEmpty(Guid repositoryID)
        {
            return RepositoryManager.IsRepositoryEmpty(repositoryID);
        }

        /// <summary>
        /// repositoryId is a string here, although the delete and empty checks take a Guid. The
        /// security manager is passed through untouched.
        /// </summary>
        public bool RepositoryNameExists(string name, string repositoryId, ISecurityManager manager)
        {
            return RepositoryManager.RepositoryNameExists(name, repositoryId, manager);
        }

        public SaveDataRowResult SaveRepository(RepositoryEntity repository)
        {
            return RepositoryManager.SaveRepository(repository);
        }
    }
}
