namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ICertificateService
    {
    }
}
