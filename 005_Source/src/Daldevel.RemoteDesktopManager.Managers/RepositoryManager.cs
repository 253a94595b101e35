using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The repositories (vaults) of the current data source: the one in use, those the user may open, and their administration.
    /// </summary>
    public static class RepositoryManager
    {
        private const string DefaultRepositoryName = "Default";

        private static readonly object _lock = new object();
        private static RepositoryEntity[] _repositories;

        /// <summary>
        /// The repository shared by every repository of the data source.
        /// </summary>
        public static Guid GlobalRepositoryID { get; } = new Guid("00000000-0000-0000-0000-000000910BA1");

        /// <summary>
        /// Marks "no repository", which is neither the default nor the global one.
        /// </summary>
        public static Guid NoneRepositoryID { get; } = new Guid("FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF");

        public static string DefaultRepositoryIDString => ConnectionDefinitionManager.DefaultRepositoryID.ToString();

        public static bool IsSupported => SecurityManager.SecurityDataSource?.IsRepositorySupported == true;

        /// <summary>
        /// Whether the application stays offline while it changes repository.
        /// </summary>
        public static bool KeepOfflineMode { get; private set; }

        /// <summary>
        /// The repository in use in the current data source.
        /// </summary>
        public static string RepositoryID
        {
            get
            {
                var repositoryID = DataSourceManager.DataSource?.RepositoryID;
                return string.IsNullOrEmpty(repositoryID) ? DefaultRepositoryIDString : repositoryID;
            }
        }

        public static string RepositoryName => GetRepositoryName(RepositoryID);

        /// <summary>
        /// The repositories the user may open (the offline copy when offline).
        /// </summary>
        public static RepositoryEntity[] Repositories
        {
            get
            {
                lock (_lock)
                {
                    if (_repositories != null)
                    {
                        return _repositories;
                    }
                }

                RepositoryEntity[] repositories;
                if (OfflineManager.IsOffline)
                {
                    repositories = OfflineManager.GetOfflineRepositories();
                }
                else
                {
                    var security = SecurityManager.SecurityDataSource;
                    repositories = IsSupported ? security.GetRepositories(true) ?? new RepositoryEntity[0] : new RepositoryEntity[0];
                    if (OfflineManager.AllowOffline())
                    {
                        OfflineManager.SaveOfflineRepositories(repositories);
                    }
                }

                lock (_lock)
                {
                    _repositories = repositories;
                }

                return repositories;
            }
        }

        /// <summary>
        /// Opens another repository of the current data source.
        /// </summary>
        public static void ChangeRepository(Guid repositoryID)
        {
            var dataSource = DataSourceManager.DataSource;
            if (dataSource == null)
            {
                return;
            }

            KeepOfflineMode = OfflineManager.IsOffline;
            dataSource.RepositoryID = IsDefault(repositoryID.ToString()) ? string.Empty : repositoryID.ToString();
            OfflineManager.Clear(dataSource, false);
            ResetCache();
        }

        public static bool DeleteRepository(Guid repositoryID, Guid? newRepositoryID)
        {
            var security = SecurityManager.SecurityDataSource;
            var repository = GetAllRepositories().FirstOrDefault(r => r.ID == repositoryID);
            if (!IsSupported || !SecurityManager.IsAdministrator || !security.DeleteRepository(repositoryID, newRepositoryID))
            {
                return false;
            }

            ResetCache();
            LogManager.LogRepositoryDeleted(repository ?? new RepositoryEntity { ID = repositoryID });
            return true;
        }

        /// <summary>
        /// Every repository of the data source, the default one included.
        /// </summary>
        public static RepositoryEntity[] GetAllRepositories()
        {
            return IsSupported ? SecurityManager.SecurityDataSource.GetRepositories(true) ?? new RepositoryEntity[0] : new RepositoryEntity[0];
        }

        public static string GetRepositoryName(Guid repositoryID)
        {
            return GetRepositoryName(repositoryID.ToString());
        }

        public static string GetRepositoryName(string repositoryID)
        {
            if (IsDefault(repositoryID))
            {
                return DefaultRepositoryName;
            }

            return Repositories.FirstOrDefault(r => IsSameRepository(r.ID.ToString(), repositoryID))?.Name ?? string.Empty;
        }

        /// <summary>
        /// Whether the user may open the repository.
        /// </summary>
        public static bool HasAccessToRepository(string repositoryID)
        {
            if (!IsSupported || SecurityManager.IsAdministrator)
            {
                return true;
            }

            return Repositories.Any(r => IsSameRepository(r.ID.ToString(), repositoryID));
        }

        /// <summary>
        /// Whether the repository of the data source is the current one: the current data source and its repository.
        /// </summary>
        public static bool IsCurrentRepository(string dataSourceID, string repositoryID)
        {
            return string.Equals(dataSourceID, DataSourceManager.DataSourceID, StringComparison.OrdinalIgnoreCase) && IsSameRepository(RepositoryID, repositoryID);
        }

        /// <summary>
        /// Whether both IDs name the same repository (an empty ID is the default repository).
        /// </summary>
        private static bool IsSameRepository(string repositoryID1, string repositoryID2)
        {
            return Normalize(repositoryID1) == Normalize(repositoryID2);
        }

        public static bool IsDefault(string repositoryID)
        {
            return Normalize(repositoryID) == ConnectionDefinitionManager.DefaultRepositoryID;
        }

        public static bool IsRepositoryEmpty(Guid repositoryID)
        {
            return !IsSupported || SecurityManager.SecurityDataSource.IsRepositoryEmpty(repositoryID);
        }

        public static void Refresh(bool reload)
        {
            ResetCache();
            if (reload)
            {
                _ = Repositories;
            }
        }

        /// <summary>
        /// Whether a repository has the ID.
        /// </summary>
        /// <param name="repositoryID">The ID.</param>
        /// <param name="manager">The security manager to ask; the current data source when null.</param>
        public static bool RepositoryExists(string repositoryID, ISecurityManager manager)
        {
            var repositories = manager != null ? manager.GetAllRepositories() : GetAllRepositories();
            return repositories != null && repositories.Any(r => IsSameRepository(r.ID.ToString(), repositoryID));
        }

        /// <summary>
        /// Whether another repository has the name.
        /// </summary>
        public static bool RepositoryNameExists(string name, string repositoryID, ISecurityManager manager)
        {
            var repositories = manager != null ? manager.GetAllRepositories() : GetAllRepositories();
            return repositories != null && repositories.Any(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase) && !IsSameRepository(r.ID.ToString(), repositoryID));
        }

        public static void ResetCache()
        {
            lock (_lock)
            {
                _repositories = null;
            }
        }

        public static SaveDataRowResult SaveRepository(RepositoryEntity repository)
        {
            if (repository == null || !IsSupported || !SecurityManager.IsAdministrator)
            {
                return SaveDataRowResult.Failed;
            }

            var isNew = !RepositoryExists(repository.ID.ToString(), null);
            var result = SecurityManager.SecurityDataSource.SaveRepository(repository);
            if (UserManager.IsSaved(result))
            {
                ResetCache();
                if (isNew)
                {
                    LogManager.LogRepositoryAdded(repository);
                }
                else
                {
                    LogManager.LogRepositoryEdited(repository);
                }
            }

            return result;
        }

        private static Guid Normalize(string repositoryID)
        {
            return Guid.TryParse(repositoryID, out var id) ? id : ConnectionDefinitionManager.DefaultRepositoryID;
        }
    }
}
