namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IPasswordStrengthService
    {
    }
}
