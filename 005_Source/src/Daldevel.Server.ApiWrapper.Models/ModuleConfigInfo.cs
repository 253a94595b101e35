namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A module configuration as the server API describes it.
    /// </summary>
    public class ModuleConfigInfo
    {
    }
}
