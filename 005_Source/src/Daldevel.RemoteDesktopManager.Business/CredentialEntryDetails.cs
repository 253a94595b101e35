namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The details of a credential entry, as the server returns them.
    /// </summary>
    public class CredentialEntryDetails
    {
    }
}
