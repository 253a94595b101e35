namespace Daldevel.RemoteDesktopManager
{
    public enum OnePasswordWebEndpoint
    {
        Global,
        GlobalEnterprise,
        Canada,
        Europe
    }
}
