namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A printer of a computer of the inventory.
    /// </summary>
    public class RemotePrinter
    {
        public string Name { get; set; }
    }
}
