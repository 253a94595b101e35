namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IRegistrationService
    {
        string CurrentEditionLabel { get; }

        bool IsEnterpriseEdition { get; }
    }
}
