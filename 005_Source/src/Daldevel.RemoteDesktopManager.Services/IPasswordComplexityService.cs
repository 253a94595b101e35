namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IPasswordComplexityService
    {
    }
}
