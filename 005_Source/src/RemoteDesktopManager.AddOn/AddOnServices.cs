using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The application services as the add-ons call them; they are handed on to the application's provider.
    /// </summary>
    public static class AddOnServices
    {
        private static readonly IAddOnServices services = new AddOnManager.AddonServiceProvider();

        public static string Decrypt(string encryptedValue, string addOnID)
        {
            return services.Decrypt(encryptedValue, addOnID);
        }

        public static string Encrypt(string value, string addOnID)
        {
            return services.Encrypt(value, addOnID);
        }
    }
}
