/*
 * Scan states with fixed values; Error is zero, so a default-initialized status reads as Error.
 * ScanDto holds it as a nullable value.
 */
namespace Daldevel.Server.NetworkDiscovery
{
    public enum InventoryScanStatus
    {
        /// <summary>
        /// 0
        /// </summary>
        Error = 0,
        /// <summary>
        /// 1
        /// </summary>
        Started = 1,
        /// <summary>
        /// 2
        /// </summary>
        Completed = 2
    }
}
