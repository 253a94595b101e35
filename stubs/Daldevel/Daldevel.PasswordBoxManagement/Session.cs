// Stand-in for the PasswordBox client library's login session (the library is not available).
namespace Daldevel.PasswordBoxManagement
{
    /// <summary>
    /// A logged-in PasswordBox session.
    /// </summary>
    public class Session
    {
    }
}
