namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The online-service token stored in a database.
    /// </summary>
    public class RDMOTokenInfoEntity
    {
        public string SafeSessionKey { get; set; }
    }
}
