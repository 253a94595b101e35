namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// The data source settings as the server API describes them.
    /// </summary>
    public class DataSourceSettingsInfo
    {
    }
}
