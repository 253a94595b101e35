using System.Security;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the user answered in the MySQL login dialog.
    /// </summary>
    public interface IMySQLLoginResult
    {
        bool Cancel { get; }

        SecureString Password { get; }

        string UserName { get; }
    }
}
