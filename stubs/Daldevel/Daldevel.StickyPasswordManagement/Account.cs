// Stand-in for the Sticky Password client library's vault entry (the library is not available).
namespace Daldevel.StickyPasswordManagement
{
    /// <summary>
    /// An entry of a Sticky Password vault.
    /// </summary>
    public class Account
    {
        public Account(long id)
        {
            this.Id = id;
        }

        public long Id { get; }
    }
}
