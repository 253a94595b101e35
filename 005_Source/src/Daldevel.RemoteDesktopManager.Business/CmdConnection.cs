namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The command line settings of a <see cref="Connection"/>.
    /// </summary>
    public class CmdConnection
    {
        public bool UseDefaultWorkingDirectory { get; set; }
    }
}
