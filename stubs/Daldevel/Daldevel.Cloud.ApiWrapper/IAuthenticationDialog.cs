// Stand-in for the maker's cloud API client library (Daldevel.Cloud.ApiWrapper, not available): the sign-in window of
// the host, shown modally.
namespace Daldevel.Cloud.ApiWrapper
{
    public interface IAuthenticationDialog
    {
        /// <summary>The account the window signs in, shown filled in.</summary>
        string UserName { set; }

        /// <summary>Shows the window until the user signs in or closes it.</summary>
        BrowserDialog ShowDialog();
    }
}
