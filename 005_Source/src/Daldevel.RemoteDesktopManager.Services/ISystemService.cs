namespace Daldevel.RemoteDesktopManager.Services
{
    public interface ISystemService
    {
        string AssemblyVersion { get; }

        string OSInfo { get; }
    }
}
