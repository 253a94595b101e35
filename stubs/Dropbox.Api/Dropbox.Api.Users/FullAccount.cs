// Stand-in for the Dropbox .NET SDK's account (Dropbox.Api is not served here).
namespace Dropbox.Api.Users
{
    public class FullAccount
    {
    }
}
