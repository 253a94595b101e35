/*
 * Forwards account lookups and initialization to the static StickyPasswordManager. IsInitialized
 * reads the manager's own flag, so whatever state Initialize sets there is shared by every
 * instance of this service.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.StickyPasswordManagement;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class StickyPasswordService : IStickyPasswordService
    {
        public bool IsInitialized => StickyPasswordManager.IsInitialized;

        public string ServiceName => "Sticky Password Service";

        public Account GetAccount(long id)
        {
            return StickyPasswordManager.GetAccount(id);
        }

        public Account[] GetAccounts()
        {
            return StickyPasswordManager.GetAccounts();
        }

        public bool Initialize(string username, string password)
        {
            return StickyPasswordManager.Initialize(username, password);
        }
    }
}
