namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IReportService
    {
    }
}
