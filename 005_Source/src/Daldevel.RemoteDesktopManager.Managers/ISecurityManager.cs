using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Gives the users, user groups and vaults of a server administered apart from the current data source (used in
    /// place of the data source when set).
    /// </summary>
    public interface ISecurityManager
    {
        GroupInfoEntity[] GetAllGroupInfos();

        RepositoryEntity[] GetAllRepositories();

        UserEntity[] GetAllUsers(bool useCache = true);

        ServerUserType[] SupportedServerUserTypes();
    }
}
