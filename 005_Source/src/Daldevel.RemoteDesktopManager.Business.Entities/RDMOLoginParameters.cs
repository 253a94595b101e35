namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// What is sent with a login to the online service.
    /// </summary>
    public class RDMOLoginParameters
    {
        public string DataSourceID { get; set; }
    }
}
