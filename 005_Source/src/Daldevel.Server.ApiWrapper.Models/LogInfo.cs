namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A log entry as the server API describes it.
    /// </summary>
    public class LogInfo
    {
    }
}
