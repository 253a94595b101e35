namespace Daldevel.RemoteDesktopManager
{
    public enum InventoryScanFrequencyUnits
    {
    }
}
