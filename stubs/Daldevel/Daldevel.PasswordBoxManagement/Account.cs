// Stand-in for the PasswordBox client library's vault entry (the library is not available).
namespace Daldevel.PasswordBoxManagement
{
    /// <summary>
    /// An entry of a PasswordBox vault.
    /// </summary>
    public class Account
    {
        public Account(string id, string name, string username, string password)
        {
            this.Id = id;
            this.Name = name;
            this.Username = username;
            this.Password = password;
        }

        public string Id { get; }

        public string Name { get; }

        public string Password { get; }

        public string Username { get; }
    }
}
