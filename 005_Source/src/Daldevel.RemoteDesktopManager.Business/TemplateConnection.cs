namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a <see cref="Connection"/> uses the template it was made from.
    /// </summary>
    public class TemplateConnection
    {
        public bool UseCredentialsFromTemplate { get; set; }
    }
}
