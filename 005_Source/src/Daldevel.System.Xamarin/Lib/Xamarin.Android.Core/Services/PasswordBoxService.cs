/*
 * Exposes password box accounts through IPasswordBoxService by forwarding every call to the static
 * PasswordBoxManager, passing arguments and the out parameter through unchanged. No state is kept
 * here, so the initialization status and account data all come from the manager.
 */
using RemoteDesktopManager.AddOn.Common;
using Daldevel.PasswordBoxManagement;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class PasswordBoxService : IPasswordBoxService
    {
        public bool IsInitialized => PasswordBoxManager.IsInitialized;

        public string ServiceName => AddOnConstants.ServiceNamePasswordBoxService;

        public IEnumerable<Account> AccountList()
        {
            return PasswordBoxManager.AccountList();
        }

        /// <summary>
        /// IsInitialized reports the manager's own flag rather than tracking whether this call was
        /// made.
        /// </summary>
        public void Init(CredentialsConnection credentialsConnection)
        {
            PasswordBoxManager.Init(credentialsConnection);
        }

        public Account SelectPasswordBoxEntry(CredentialsConnection credentialConnection)
        {
            return PasswordBoxManager.SelectPasswordBoxEntry(credentialConnection);
        }

        public bool TryGetItem(string accountId, out Account account)
        {
            return PasswordBoxManager.TryGetItem(accountId, out account);
        }
    }
}
