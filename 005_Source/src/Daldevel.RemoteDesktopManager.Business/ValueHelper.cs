namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Sizes shared by the exports.
    /// </summary>
    public static class ValueHelper
    {
        /// <summary>The side, in pixels, of the image of an entry copied into an export.</summary>
        public const int IntDefaultCopyImageSize = 32;
    }
}
