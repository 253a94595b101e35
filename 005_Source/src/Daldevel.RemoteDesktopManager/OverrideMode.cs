namespace Daldevel.RemoteDesktopManager
{
    public enum OverrideMode
    {
        BestMatchingOverride,
        UserOverride,
        LocalOverride,
        Local,
        Other,
        CredentialAndTicket,
        // Every override that applies to the entry: the best matching one.
        AllItems = BestMatchingOverride
    }
}
