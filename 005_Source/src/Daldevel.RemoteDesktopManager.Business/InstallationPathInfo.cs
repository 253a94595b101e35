using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where an outside program an entry type needs is installed: the option that holds its folder,
    /// the usual folders, and the files that must be there.
    /// </summary>
    public class InstallationPathInfo
    {
        public InstallationPathInfo(string name, string optionPropertyName, string[] defaultPaths, string[] checkFileNames = null)
        {
            this.Name = name;
            this.OptionPropertyName = optionPropertyName;
            this.DefaultPaths = defaultPaths;
            this.CheckFileNames = checkFileNames;
        }

        /// <summary>
        /// Files that must be in the folder for it to be valid.
        /// </summary>
        public string[] CheckFileNames { get; }

        /// <summary>
        /// The usual folders, tried when none is configured (may hold variables).
        /// </summary>
        public string[] DefaultPaths { get; }

        public string Name { get; }

        /// <summary>
        /// The name of the option property that holds the folder; null when it is kept with the custom paths.
        /// </summary>
        public string OptionPropertyName { get; }

        /// <summary>
        /// The configured folders (an empty one when none is).
        /// </summary>
        public string[] PathValue
        {
            get { return InstallationPathManager.GetPaths(this, true, false); }
        }
    }
}
