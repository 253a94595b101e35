using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IConnectionService
    {
        Connection Prepare(Connection connection, bool imitationMode = false);
    }
}
