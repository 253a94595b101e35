// Stand-in for the Sticky Password client library's vault entry (the library is not available).
namespace Daldevel.StickyPasswordManagement
{
    /// <summary>
    /// An entry of a Sticky Password vault.
    /// </summary>
    public class Account
    {
        public Account(long id, string name, string username, string password)
        {
            this.Id = id;
            this.Name = name;
            this.Username = username;
            this.Password = password;
        }

        public long Id { get; }

        public string Name { get; }

        public string Password { get; }

        public string Username { get; }
    }
}
