namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IImageService
    {
    }
}
