namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The constants the options are read and written with.
    /// </summary>
    public static partial class OptionManager
    {
        public static class OptionConstants
        {
            /// <summary>
            /// The algorithm the secrets kept with the master key are encrypted with.
            /// </summary>
            public const int MasterkeyAlgorithmIdentifier = 800;
        }
    }
}
