namespace Daldevel.Server.NetworkDiscovery
{
    public enum InventoryScanType
    {
        /// <summary>
        /// 0
        /// </summary>
        Deep = 0,
        /// <summary>
        /// 1
        /// </summary>
        Full = 1,
        /// <summary>
        /// 2
        /// </summary>
        OSDetection = 2,
        /// <summary>
        /// 3
        /// </summary>
        Ping = 3,
        /// <summary>
        /// 4
        /// </summary>
        Domain = 4,
        /// <summary>
        /// 5
        /// </summary>
        LocalAccounts = 5
    }
}
