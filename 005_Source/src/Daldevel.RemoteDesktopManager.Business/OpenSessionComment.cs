namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The comment the user gave when asked why a session is opened or a secret is viewed; it goes to the logs.
    /// </summary>
    public class OpenSessionComment
    {
        public string Comment { get; set; }
    }
}
