namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A keyword of an entry; a keyword given by a folder of the entry is not enabled (it cannot be removed there).
    /// </summary>
    public class Keyword
    {
        public bool Enabled { get; set; }

        public string Value { get; set; }
    }
}
