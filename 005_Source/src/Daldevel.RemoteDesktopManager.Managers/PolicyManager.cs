namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The policies an administrator sets on the machine. A device receives none: every policy keeps its default.
    /// </summary>
    public static class PolicyManager
    {
        private static readonly Policy _policy = new Policy();

        public static Policy Policy => _policy;
    }
}
