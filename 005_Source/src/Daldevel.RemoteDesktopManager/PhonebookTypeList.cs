namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How the phone book of a VPN entry is given.
    /// </summary>
    public enum PhonebookTypeList
    {
        Undefined = 0,
        UsingFileName = 1
    }
}
