/*
 * Information kinds; Unknown is zero, so it is the default value.
 */
namespace Daldevel.Server.NetworkDiscovery
{
    public enum ScanInformationType
    {
        /// <summary>
        /// 0
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 1
        /// </summary>
        ShouldHaveRan = 1
    }
}
