namespace Daldevel.RemoteDesktopManager
{
    public enum PuttyApplication
    {
        Plink
    }
}
