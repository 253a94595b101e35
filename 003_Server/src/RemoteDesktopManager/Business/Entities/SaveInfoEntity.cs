namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class SaveInfoEntity : BaseResultEntity
    {
        public SaveInfoEntity()
        {
        }

        public SaveInfoEntity(SaveResult result)
        {
            this.Result = result;
        }
    }
}
