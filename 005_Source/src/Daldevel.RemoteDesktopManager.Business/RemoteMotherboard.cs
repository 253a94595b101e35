namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A motherboard of a computer of the inventory (its properties are shown by name).
    /// </summary>
    public class RemoteMotherboard
    {
        public string Name { get; set; }
    }
}
