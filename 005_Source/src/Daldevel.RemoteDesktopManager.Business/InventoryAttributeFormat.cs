namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How <see cref="InventoryAttribute"/> formats a value.
    /// </summary>
    public enum InventoryAttributeFormat
    {
        None,
        BytesToKBytesHumanReadable
    }
}
