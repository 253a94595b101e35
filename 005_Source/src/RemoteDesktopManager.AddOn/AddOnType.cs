namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The kinds of add-ons the application registers.
    /// </summary>
    public enum AddOnType
    {
        Session,
        Vpn,
        Import,
        SessionTool,
        ApplicationTool,
        DataSource,
        DataEntry
    }
}
