namespace Daldevel.RemoteDesktopManager.Business.Models
{
    public class UserProfileModel
    {
    }
}
