using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads the custom security kept as XML in the security of a user (a type of the server API client).
    /// </summary>
    public static class UserSecurityEntityExtensions
    {
        /// <summary>
        /// The custom security of the user, the default one when none is kept; null without a user.
        /// </summary>
        public static CustomSecurity GetCustomSecurityObject(this UserSecurityEntity userSecurity)
        {
            return userSecurity == null ? null : SerializationManager.LoadObjectFromString<CustomSecurity>(userSecurity.CustomSecurity, true);
        }
    }
}
