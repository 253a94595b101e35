namespace Daldevel.RemoteDesktopManager
{
    public enum OverrideMode
    {
        BestMatchingOverride,
        UserOverride,
        LocalOverride,
        Local,
        Other,
        AllItems,
        CredentialAndTicket
    }
}
