namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class UserSaveModel
    {
        public SaveUserElement SavedElement { get; set; }

        public UserEntity[] UserEntity { get; set; }
    }
}
