namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IClipboardService
    {
    }
}
