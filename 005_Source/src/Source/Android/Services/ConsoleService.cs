using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ConsoleService : IConsoleService
    {
        public string ServiceName => "ConsoleService";

        public void Reset()
        {
        }

        public int? Run(string[] args)
        {
            return null;
        }
    }
}
