namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The signed-in user's rights on the current online data source.
    /// </summary>
    public class RDMODataSourceDetailInfo
    {
        public bool IsAdministrator { get; set; }

        public bool IsOwner { get; set; }
    }
}
