namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Constants of the remote sessions.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// The height of an RDP session for each <see cref="ScreenSize"/>; 0 lets the session take the size of the
        /// screen of the device, a custom size is read from the options.
        /// </summary>
        public static readonly int[] RDP_SCREEN_HEIGHT = { 0, 0 };

        /// <summary>
        /// The width of an RDP session for each <see cref="ScreenSize"/> (see <see cref="RDP_SCREEN_HEIGHT"/>).
        /// </summary>
        public static readonly int[] RDP_SCREEN_WIDTH = { 0, 0 };
    }
}
