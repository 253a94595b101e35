namespace Daldevel.RemoteDesktopManager
{
    public enum RDMOApplyLicenseResult
    {
        NotLogged
    }
}
