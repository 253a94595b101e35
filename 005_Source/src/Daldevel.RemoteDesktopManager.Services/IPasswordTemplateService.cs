namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IPasswordTemplateService
    {
    }
}
