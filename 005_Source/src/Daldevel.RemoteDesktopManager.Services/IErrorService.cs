namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IErrorService
    {
    }
}
