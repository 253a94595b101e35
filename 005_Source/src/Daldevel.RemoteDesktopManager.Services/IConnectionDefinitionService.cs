namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IConnectionDefinitionService
    {
    }
}
