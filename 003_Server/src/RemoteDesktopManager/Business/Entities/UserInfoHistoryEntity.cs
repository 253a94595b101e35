namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class UserInfoHistoryEntity
    {
    }
}
