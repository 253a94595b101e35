// Stand-in for the Hub interoperability library (not available): the tokens of the vendor's sign-in service that
// the Hub requests are sent with.
namespace Daldevel.Hub.Interoperability.Entities.Authentication
{
    public class LucidTokens
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }
    }
}
