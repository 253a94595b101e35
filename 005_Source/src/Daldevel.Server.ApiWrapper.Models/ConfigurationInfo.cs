namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A configuration item as the server API describes it.
    /// </summary>
    public class ConfigurationInfo
    {
    }
}
