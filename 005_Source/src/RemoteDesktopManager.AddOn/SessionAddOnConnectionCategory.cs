namespace RemoteDesktopManager.AddOn
{
    public enum SessionAddOnConnectionCategory
    {
        Remote,
        SSH,
        VMWare,
        Document,
        Documents,
        Management
    }
}
