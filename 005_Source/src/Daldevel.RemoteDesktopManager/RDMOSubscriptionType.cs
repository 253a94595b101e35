namespace Daldevel.RemoteDesktopManager
{
    public enum RDMOSubscriptionType
    {
        None,
        Free,
        RDMOStandard,
        RDMOPremium,
        ServerStandard,
        ServerPremium,
        ServerPro,
        ServerEnterprise
    }
}
