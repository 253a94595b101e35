namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A session tool kept in the options.
    /// </summary>
    public class OptionSessionTool
    {
        public string ID { get; set; }
    }
}
