namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class BaseResultEntity
    {
        public SaveResult Result { get; set; }

        public string ErrorMessage { get; set; }
    }
}
