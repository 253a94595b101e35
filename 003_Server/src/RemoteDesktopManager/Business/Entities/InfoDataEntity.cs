namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class InfoDataEntity<T> : SaveInfoEntity
    {
        public InfoDataEntity()
        {
        }

        public InfoDataEntity(T data)
        {
            this.Data = data;
            this.Result = SaveResult.Success;
        }

        public InfoDataEntity(SaveResult result)
            : base(result)
        {
        }

        public InfoDataEntity(BaseResultEntity other)
        {
            this.Result = other.Result;
            this.ErrorMessage = other.ErrorMessage;
        }

        public T Data { get; set; }
    }
}
