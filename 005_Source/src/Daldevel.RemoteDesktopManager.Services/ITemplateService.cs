namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ITemplateService
    {
    }
}
