namespace Daldevel.RemoteDesktopManager
{
    public enum PrivateAttachmentType
    {
        None,
        Inventory
    }
}
