namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IAutoOpenService
    {
        void Process();
    }
}
