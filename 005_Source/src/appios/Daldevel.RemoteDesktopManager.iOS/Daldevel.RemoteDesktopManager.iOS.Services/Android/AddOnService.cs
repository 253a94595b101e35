/*
 * Exposes add-on name lookup, encryption, decryption and the missing add-on check through
 * IAddOnService by passing each call straight to the static AddOnManager. It keeps no state and
 * returns whatever the manager returns.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class AddOnService : IAddOnService, IService
    {
        public string ServiceName => "AddOnService";

        public string AddOnName(string addOnID)
        {
            return AddOnManager.AddOnName(addOnID);
        }

        public string Decrypt(string encryptedValue, string addOnID)
        {
            return AddOnManager.Decrypt(encryptedValue, addOnID);
        }

        public string Encrypt(string value, string addOnID)
        {
            return AddOnManager.Encrypt(value, addOnID);
        }

        public bool IsMissingAddOn(Connection connection)
        {
            return AddOnManager.IsMissingAddOn(connection);
        }
    }
}
