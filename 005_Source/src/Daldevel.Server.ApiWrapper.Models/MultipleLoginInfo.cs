namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A multiple-login description as the server API gives it.
    /// </summary>
    public class MultipleLoginInfo
    {
    }
}
