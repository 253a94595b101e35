namespace Daldevel.RemoteDesktopManager
{
    public enum RDMOConnectionMode
    {
        Basic,
        ApplicationPassword
    }
}
