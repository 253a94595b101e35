namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The time zone part of an inventory.
    /// </summary>
    public class RemoteTimeZone
    {
        public string Description { get; set; }
    }
}
