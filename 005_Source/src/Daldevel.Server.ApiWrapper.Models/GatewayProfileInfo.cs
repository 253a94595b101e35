namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A gateway profile as the server API describes it.
    /// </summary>
    public class GatewayProfileInfo
    {
    }
}
