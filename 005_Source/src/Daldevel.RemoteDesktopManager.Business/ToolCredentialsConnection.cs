namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The credential entry used by a tool of a <see cref="ToolConnection"/>.
    /// </summary>
    public class ToolCredentialsConnection
    {
        public string CredentialConnectionID { get; set; }
    }
}
