namespace Daldevel.RemoteDesktopManager
{
    public enum SecurityRoleRight
    {
        AttachmentAdd,
        AttachmentView
    }
}
