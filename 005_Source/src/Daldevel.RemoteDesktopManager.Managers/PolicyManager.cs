using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The policies an administrator sets on the machine. A device receives none: every policy keeps its default.
    /// </summary>
    public static class PolicyManager
    {
        private static readonly PolicyInformation _policy = new PolicyInformation();

        public static PolicyInformation Policy => _policy;
    }
}
