namespace Daldevel.RemoteDesktopManager
{
    public enum SubscriptionProductType
    {
        Basic,
        Pro,
        Enterprise,
        RDMOStandard,
        RDMOPremium,
        ServerStandard,
        ServerPremium
    }
}
