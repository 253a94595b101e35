namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A domain entry as the server API describes it.
    /// </summary>
    public class DomainEntryInfo
    {
    }
}
