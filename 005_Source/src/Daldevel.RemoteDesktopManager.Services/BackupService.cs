/*
 * Passes BackupManager's expiry and support flags through IBackupService without caching, and
 * takes its service name from SecretKeyFactory.a with argument 85, as ApplicationService does with
 * 89.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Javax.Crypto;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class BackupService : IBackupService, IService
    {
        public bool IsExpired
        {
            get
            {
                return BackupManager.IsExpired;
            }
        }

        public bool IsSupported
        {
            get
            {
                return BackupManager.IsSupported;
            }
        }

        public string ServiceName
        {
            get
            {
                return Javax.Crypto.SecretKeyFactory.a(85);
            }
        }
    }
}
