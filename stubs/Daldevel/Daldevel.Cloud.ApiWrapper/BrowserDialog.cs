// Stand-in for the maker's cloud API client library (Daldevel.Cloud.ApiWrapper, not available): how the sign-in
// window was closed.
namespace Daldevel.Cloud.ApiWrapper
{
    public enum BrowserDialog
    {
        Cancel = 0,
        Ok = 1
    }
}
