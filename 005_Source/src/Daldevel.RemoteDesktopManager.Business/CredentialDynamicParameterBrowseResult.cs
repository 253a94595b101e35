namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The value picked when browsing for a dynamic credential parameter.
    /// </summary>
    public class CredentialDynamicParameterBrowseResult
    {
    }
}
