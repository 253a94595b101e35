// Stand-in for the LastPass client library's vault entry (the library is not available).
namespace Daldevel.LastPassManagement
{
    /// <summary>
    /// An entry of a LastPass vault.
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
