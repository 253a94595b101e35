namespace Daldevel.RemoteDesktopManager
{
    public enum SessionToolConnectionType
    {
        Ping,
        TraceRoute,
        DnsLookup,
        PortScan,
        WakeOnLan,
        Reboot,
        RemoteShutdown,
        EventViewer,
        ProcessList,
        ServiceManager,
        RegistryBrowser,
        InventoryReport,
        KapeshStates,
        PasswordBoxPreload,
        TeamPassApiKeyPreload,
        One4AllTeamsApiKeyPreload
    }
}
