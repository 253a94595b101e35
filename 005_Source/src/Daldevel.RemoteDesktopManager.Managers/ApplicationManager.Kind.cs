using Daldevel.RemoteDesktopManager.Shared;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Which application of the product runs.
    /// </summary>
    public static partial class ApplicationManager
    {
        public static bool IsDaldevelAccount
        {
            get { return Descriptor.ApplicationType == ApplicationType.DaldevelAccount; }
        }
    }
}
