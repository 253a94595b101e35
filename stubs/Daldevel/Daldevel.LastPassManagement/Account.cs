// Stand-in for the LastPass client library's vault entry (the library is not available).
namespace Daldevel.LastPassManagement
{
    /// <summary>
    /// An entry of a LastPass vault.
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
