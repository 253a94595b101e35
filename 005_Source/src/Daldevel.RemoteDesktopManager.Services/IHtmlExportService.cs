namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IHtmlExportService
    {
    }
}
