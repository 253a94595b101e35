// Stand-in for the maker's cloud API client library (Daldevel.Cloud.ApiWrapper, not available): the browser of the
// legacy sign-in, which hands every call on to the browser window of the host.
using System;
using Daldevel.IdentityModel;

namespace Daldevel.Cloud.ApiWrapper
{
    public class LucidDecorator : IDaldevelAuthenticationBrowser, IAuthenticationDialog
    {
        private readonly IDaldevelAuthenticationBrowser browser;

        public LucidDecorator(IDaldevelAuthenticationBrowser browser)
        {
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
        }

        public event Action<IDaldevelAuthenticationBrowser, Uri> OnNavigating
        {
            add { this.browser.OnNavigating += value; }
            remove { this.browser.OnNavigating -= value; }
        }

        public string UserName
        {
            set
            {
                if (this.browser is IAuthenticationDialog dialog)
                {
                    dialog.UserName = value;
                }
            }
        }

        public void Close()
        {
            this.browser.Close();
        }

        public void Open(string url)
        {
            this.browser.Open(url);
        }

        /// <summary>Shows the window of the host; a host window that cannot be shown modally counts as cancelled.</summary>
        public BrowserDialog ShowDialog()
        {
            var dialog = this.browser as IAuthenticationDialog;
            return dialog == null ? BrowserDialog.Cancel : dialog.ShowDialog();
        }
    }
}
