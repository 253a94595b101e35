using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class LucidManager
    {
        /// <summary>
        /// Adds the refresh token.
        /// </summary>
        public static void AddRefreshToken(string username, string refreshToken)
        {
            OptionManager.Options.AddLucidRefreshToken(username, refreshToken);
        }

        /// <summary>
        /// Gets the refresh token.
        /// </summary>
        public static string GetRefreshToken(string username)
        {
            return OptionManager.Options.GetLucidRefreshToken(username);
        }

        /// <summary>
        /// Removes the refresh token.
        /// </summary>
        public static void RemoveRefreshToken(string username)
        {
            OptionManager.Options.RemoveLucidRefreshToken(username);
        }
    }
}
