namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ILastPassService
    {
    }
}
