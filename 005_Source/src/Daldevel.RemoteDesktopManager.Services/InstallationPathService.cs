/*
 * Exposes installation-path lookups as a named service by passing every argument unchanged to the
 * static InstallationPathManager and returning its result, so this class holds no state of its
 * own.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    public partial class InstallationPathService : IInstallationPathService
    {
        public string ServiceName => "InstallationPath";

        public bool EnsureConfigured(string name, bool prompt)
        {
            return RemoteDesktopManager.Managers.InstallationPathManager.EnsureConfigured(name, prompt);
        }

        /// <summary>
        /// Returns the manager's array as is; fullPath and withDefault are forwarded without any
        /// checks here.
        /// </summary>
        public string[] GetPaths(Business.InstallationPathInfo installationPathInfo, bool fullPath, bool withDefault)
        {
            return RemoteDesktopManager.Managers.InstallationPathManager.GetPaths(installationPathInfo, fullPath, withDefault);
        }

        public string GetPath(string name, bool fullPath, bool withDefault, bool select)
        {
            return RemoteDesktopManager.Managers.InstallationPathManager.GetPath(name, fullPath, withDefault, select);
        }

        public string SkypeApplicationName => string.Empty;

    }
}
