namespace Daldevel.RemoteDesktopManager
{
    public enum RDMOMessageCode
    {
        CustomMessage,
        ExpirationWarning,
        Expired
    }
}
