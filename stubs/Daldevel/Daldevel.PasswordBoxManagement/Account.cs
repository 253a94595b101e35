// Stand-in for the PasswordBox client library's vault entry (the library is not available).
namespace Daldevel.PasswordBoxManagement
{
    /// <summary>
    /// An entry of a PasswordBox vault.
    /// </summary>
    public class Account
    {
        public Account(string id)
        {
            this.Id = id;
        }

        public string Id { get; }
    }
}
