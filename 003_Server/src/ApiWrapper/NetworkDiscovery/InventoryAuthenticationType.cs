namespace Daldevel.Server.NetworkDiscovery
{
    public enum InventoryAuthenticationType
    {
        /// <summary>
        /// 1
        /// </summary>
        SSH = 1,
        /// <summary>
        /// 2
        /// </summary>
        CIM = 2,
        /// <summary>
        /// 4
        /// </summary>
        SNMP = 4,
        /// <summary>
        /// 8
        /// </summary>
        LocalAccount = 8,
        /// <summary>
        /// 16
        /// </summary>
        Domain = 16
    }
}
