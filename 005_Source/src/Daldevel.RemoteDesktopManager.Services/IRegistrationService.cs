namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IRegistrationService
    {
        bool IsEnterpriseEdition { get; }
    }
}
