/*
 * Gives LastPass account access through the service interface by delegating each member to the
 * static LastPassManager, so initialization state and accounts live in the manager and are shared
 * by every instance of this class.
 */
using Daldevel.LastPassManagement;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class LastPassService : ILastPassService
    {
        public bool IsInitialized => global::Daldevel.RemoteDesktopManager.Managers.LastPassManager.IsInitialized;

        public string ServiceName => "LastPass";

        public IEnumerable<Account> AccountList()
        {
            return global::Daldevel.RemoteDesktopManager.Managers.LastPassManager.AccountList();
        }

        /// <summary>
        /// Always passes CredentialResolveMode.ImmediateResolveWithoutServer, so callers of this
        /// service cannot pick another resolve mode.
        /// </summary>
        public void Init(global::Daldevel.RemoteDesktopManager.Business.CredentialsConnection credentialsConnection)
        {
            global::Daldevel.RemoteDesktopManager.Managers.LastPassManager.Init(credentialsConnection, RemoteDesktopManager.CredentialResolveMode.ImmediateResolveWithoutServer);
        }

        public Account SelectLastPassEntry(global::Daldevel.RemoteDesktopManager.Business.CredentialsConnection credentialConnection)
        {
            return global::Daldevel.RemoteDesktopManager.Managers.LastPassManager.SelectLastPassEntry(credentialConnection);
        }

        /// <summary>
        /// Both the return value and the out account come straight from the manager.
        /// </summary>
        public bool TryGetItem(string accountId, out Account account)
        {
            return global::Daldevel.RemoteDesktopManager.Managers.LastPassManager.TryGetItem(accountId, out account);
        }
    }
}
