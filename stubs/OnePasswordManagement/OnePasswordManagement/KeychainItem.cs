// Stand-in for the 1Password local keychain item of OnePasswordManagement (the library is not on NuGet).
namespace OnePasswordManagement
{
    /// <summary>
    /// An entry of a local 1Password keychain.
    /// </summary>
    public class KeychainItem
    {
        public KeychainItem(string uuid, string title, string username, string password)
        {
            this.Uuid = uuid;
            this.Title = title;
            this.Username = username;
            this.Password = password;
        }

        public string Password { get; }

        public string Title { get; }

        public string Username { get; }

        public string Uuid { get; }
    }
}
