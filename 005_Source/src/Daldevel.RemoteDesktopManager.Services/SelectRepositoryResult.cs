using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Answer of IUIService.ShowSelectRepository.
    /// </summary>
    public class SelectRepositoryResult
    {
        public bool Canceled { get; set; }

        public RepositoryEntity Repository { get; set; }
    }
}
