namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class InfoMultipleDataEntity<T> : SaveInfoEntity
    {
        public InfoMultipleDataEntity()
        {
        }

        public InfoMultipleDataEntity(T[] data, BaseResultEntity other)
        {
            this.Data = data;
            this.Result = other.Result;
            this.ErrorMessage = other.ErrorMessage;
        }

        public T[] Data { get; set; }
    }
}
