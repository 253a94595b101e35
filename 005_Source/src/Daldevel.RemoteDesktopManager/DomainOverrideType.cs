namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Where the domain of an entry comes from when it is opened.
    /// </summary>
    public enum DomainOverrideType
    {
        Inherit = 0,
        Host = 1,
        NetBIOS = 2,
        Kerberos = 3
    }
}
