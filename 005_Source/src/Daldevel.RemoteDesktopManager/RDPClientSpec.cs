namespace Daldevel.RemoteDesktopManager
{
    public enum RDPClientSpec
    {
        Auto = 1
    }
}
