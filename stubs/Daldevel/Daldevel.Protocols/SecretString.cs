// Stand-in for the maker's native protocols library (not available).
namespace Daldevel.Protocols
{
    /// <summary>
    /// A secret (password, passphrase) handed to the protocol clients; only the clients read it back.
    /// </summary>
    public class SecretString
    {
        private readonly char[] value;

        public SecretString(string value)
        {
            this.value = value.ToCharArray();
        }

        internal string Reveal()
        {
            return new string(this.value);
        }
    }
}
