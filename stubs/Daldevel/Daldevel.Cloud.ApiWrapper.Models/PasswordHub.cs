// Stand-in for the maker's cloud API client library (Daldevel.Cloud.ApiWrapper, not available): a Hub the online
// account can use, as the cloud lists them.
namespace Daldevel.Cloud.ApiWrapper.Models
{
    public class PasswordHub
    {
    }
}
