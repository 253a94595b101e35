namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class ConnectionOverrideInfoEntity
    {
        public string Data { get; set; }
    }
}
