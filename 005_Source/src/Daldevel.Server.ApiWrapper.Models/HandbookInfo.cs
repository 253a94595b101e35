namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A handbook page as the server API describes it.
    /// </summary>
    public class HandbookInfo
    {
    }
}
