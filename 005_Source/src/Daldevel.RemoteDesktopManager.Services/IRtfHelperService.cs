namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IRtfHelperService
    {
    }
}
