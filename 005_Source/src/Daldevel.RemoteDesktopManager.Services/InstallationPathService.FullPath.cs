namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The full path of the executable of an external application.
    /// </summary>
    public partial class InstallationPathService
    {
        public string GetFullPathForApplication(string name)
        {
            return RemoteDesktopManager.Managers.InstallationPathManager.GetPath(name, true, true, false);
        }
    }
}
