// Stand-in for the LastPass client library's client platform (the library is not available).
namespace Daldevel.LastPassManagement
{
    /// <summary>
    /// Which kind of LastPass client logs in.
    /// </summary>
    public enum Platform
    {
        DesktopApp,
        MobileApp
    }
}
