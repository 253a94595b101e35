namespace Daldevel.RemoteDesktopManager
{
    public enum RDPEngineMac
    {
        FreeRDP
    }
}
