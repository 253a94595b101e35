namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IDomainService
    {
        string GetUserFullName(string domain, string username);
    }
}
