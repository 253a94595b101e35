// Stand-in for the maker's identity library (not available): the browser window the sign-in page is shown in.
using System;

namespace Daldevel.IdentityModel
{
    /// <summary>
    /// A browser window that shows the sign-in page and tells where it navigates (the sign-in ends on the redirect URI).
    /// </summary>
    public interface IDaldevelAuthenticationBrowser
    {
        event Action<IDaldevelAuthenticationBrowser, Uri> OnNavigating;

        void Close();

        void Open(string url);
    }
}
