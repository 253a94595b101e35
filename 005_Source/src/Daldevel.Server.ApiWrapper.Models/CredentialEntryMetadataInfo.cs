namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// The metadata of a credential entry as the server API describes it.
    /// </summary>
    public class CredentialEntryMetadataInfo
    {
    }
}
