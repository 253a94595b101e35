/*
 * Passes a connection to PrivateKeyManager to apply a private key; it returns nothing, so any
 * effect appears on the connection or in the manager.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class PrivateKeyService : IPrivateKeyService
    {
        public string ServiceName => k.a(10463);

        public void ApplyPrivateKey(Connection connection)
        {
            PrivateKeyManager.ApplyPrivateKey(connection);
        }
    }
}
