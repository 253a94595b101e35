namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A credential entry as the server API describes it.
    /// </summary>
    public class CredentialEntryInfo
    {
    }
}
