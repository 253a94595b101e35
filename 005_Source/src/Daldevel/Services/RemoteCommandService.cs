/*
 * Reports remote-command support for a connection by asking RemoteCommandManager whether a command
 * would run remotely.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Business;

using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class RemoteCommandService : IRemoteCommandService
    {
        public string ServiceName => k.a(10430);

        public bool SupportsRemoteCommands(Connection connection)
        {
            // The manager's second argument is always passed as null from here.
            return RemoteCommandManager.CommandWillBeExecutedRemotely(connection, null);
        }
    }
}
