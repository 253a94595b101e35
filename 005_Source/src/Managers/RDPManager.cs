/*
 * Translates RDP connection settings between enum values and the integer or string codes used for
 * them, and resolves keyboard layout strings into CultureInfo data. Most conversions come in
 * pairs: an Int method holds the mapping and a string method formats its result, so changing a
 * mapping in the Int method also changes the string. InjectGateway copies gateway settings from
 * another stored connection onto a target connection. ClearCredentialsDelay is the only mutable
 * shared state: it starts at -1 and FlagCredentialsCleanup sets it to
 * DefaultClearCredentialsDelay.
 */
using System.Globalization;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class RDPManager
    {
        /// <summary>
        /// This is the value FlagCredentialsCleanup copies into ClearCredentialsDelay.
        /// </summary>
        public static readonly int DefaultClearCredentialsDelay = 500;

        /// <summary>
        /// Stays -1 until FlagCredentialsCleanup runs. Nothing in this class sets it back to -1
        /// afterwards.
        /// </summary>
        public static int ClearCredentialsDelay { get; private set; } = -1;

        public static bool IsRemoteDesktop60 => true;

        /// <summary>
        /// A null or empty host is returned unchanged, so no bare "TERMSRV/" prefix is produced.
        /// Any other host goes through BusinessHelper.TrimPort before it is appended.
        /// </summary>
        public static string BuildCredentialTarget(string host)
        {
            return !string.IsNullOrEmpty(host) ? "TERMSRV/" + BusinessHelper.TrimPort(host) : host;
        }

        public static void FlagCredentialsCleanup()
        {
            ClearCredentialsDelay = DefaultClearCredentialsDelay;
        }

        /// <summary>
        /// Maps 1 to SSL_REQUIRED and 2 to SSL_NOT_REQUIRED; every other value, including 0, gives
        /// NO_AUTHENTIFICATION. This is the inverse of GetAuthentificationLevelIntValue, so 0, 1
        /// and 2 survive a round trip, while 7 comes back as 0.
        /// </summary>
        public static AuthentificationLevel GetAuthentificationLevel(uint authentificationLevel)
        {
            switch (authentificationLevel)
            {
                case 1:
                    return AuthentificationLevel.SSL_REQUIRED;
                case 2:
                    return AuthentificationLevel.SSL_NOT_REQUIRED;
                default:
                    return AuthentificationLevel.NO_AUTHENTIFICATION;
            }
        }

        /// <summary>
        /// Formats the code from GetAuthentificationLevelIntValue; for example, SSL_NOT_REQUIRED
        /// gives "2".
        /// </summary>
        public static string GetAuthentificationLevel(AuthentificationLevel authentificationLevel)
        {
            return GetAuthentificationLevelIntValue(authentificationLevel).ToString();
        }

        public static uint GetAuthentificationLevelIntValue(AuthentificationLevel authentificationLevel)
        {
            switch (authentificationLevel)
            {
                case AuthentificationLevel.NO_AUTHENTIFICATION:
                    return 0;
                case AuthentificationLevel.SSL_REQUIRED:
                    return 1;
                case AuthentificationLevel.SSL_NOT_REQUIRED:
                    return 2;
                // An unlisted enum value collapses to 0, the same code as NO_AUTHENTIFICATION.
                default:
                    return 0;
            }
        }

        public static string GetBooleanValue(DefaultBoolean value)
        {
            // Only DefaultBoolean.True gives "1"; every other DefaultBoolean value gives "0".
            return value == DefaultBoolean.True ? "1" : "0";
        }

        public static string GetBooleanValue(bool value)
        {
            return value ? "1" : "0";
        }

        /// <summary>
        /// Returns the bit depth for each listed member. An unlisted value falls back to 32, the
        /// same as COLORDEPTH_32.
        /// </summary>
        public static int GetColorIntValue(ScreenColor color)
        {
            switch (color)
            {
                case ScreenColor.COLORDEPTH_8:
                    return 8;
                case ScreenColor.COLORDEPTH_16:
                    return 16;
                case ScreenColor.COLORDEPTH_24:
                    return 24;
                case ScreenColor.COLORDEPTH_32:
                    return 32;
                case ScreenColor.COLORDEPTH_15:
                    return 15;
                default:
                    return 32;
            }
        }

        public static string GetColorValue(ScreenColor color)
        {
            return GetColorIntValue(color).ToString();
        }

        /// <summary>
        /// These overloads return the enum's underlying number with no mapping or range check, so
        /// the code produced depends directly on how each enum is numbered.
        /// </summary>
        public static int GetIntValue(RDPNetworkConnectionType source)
        {
            return (int) source;
        }

        public static int GetIntValue(RDPGatewayCredentialsSource source)
        {
            return (int) source;
        }

        public static int GetIntValue(RDPGatewayUsageMethod source)
        {
            return (int) source;
        }

        public static int GetIntValue(RDPVideoPlaybackMode source)
        {
            return (int) source;
        }

        public static int GetIntValue(RDPGatewayProfileUsageMethod source)
        {
            return (int) source;
        }

        /// <summary>
        /// InFullScreenMode gives 2, OnLocalMachine gives 0 and OnRemoteMachine gives 1. An
        /// unlisted value also gives 2.
        /// </summary>
        public static int GetKeyboardHookIntValue(KeyboardHook hook)
        {
            switch (hook)
            {
                case KeyboardHook.InFullScreenMode:
                    return 2;
                case KeyboardHook.OnLocalMachine:
                    return 0;
                case KeyboardHook.OnRemoteMachine:
                    return 1;
                default:
                    return 2;
            }
        }

        public static string GetKeyboardHookValue(KeyboardHook hook)
        {
            return GetKeyboardHookIntValue(hook).ToString();
        }

        public static Core.DataTable GetKeyboardLayoutDataTable()
        {
            return null;
        }

        /// <summary>
        /// If layoutID matches no culture, this returns the KeyboardLayoutId of
        /// CultureInfo.InvariantCulture instead of failing.
        /// </summary>
        public static int GetKeyboardLayoutId(string layoutID)
        {
            return GetCultureInfoFromLayoutID(layoutID).KeyboardLayoutId;
        }

        public static string GetKeyboardLayoutName(string layoutID)
        {
            return GetCultureInfoFromLayoutID(layoutID).DisplayName;
        }

        public static string GetRdpPluginDlls()
        {
            return string.Empty;
        }

        /// <summary>
        /// Inverse of GetSoundHookIntValue for 0, 1 and 2. Any other number, such as -1 or 5, gives
        /// OnLocalMachine.
        /// </summary>
        public static SoundHook GetSoundHook(int value)
        {
            switch (value)
            {
                case 0:
                    return SoundHook.OnLocalMachine;
                case 1:
                    return SoundHook.OnRemoteMachine;
                case 2:
                    return SoundHook.DoNotPlay;
                default:
                    return SoundHook.OnLocalMachine;
            }
        }

        public static int GetSoundHookIntValue(SoundHook hook)
        {
            switch (hook)
            {
                case SoundHook.OnLocalMachine:
                    return 0;
                case SoundHook.OnRemoteMachine:
                    return 1;
                case SoundHook.DoNotPlay:
                    return 2;
                default:
                    return 0;
            }
        }

        public static string GetSoundHookValue(SoundHook hook)
        {
            return GetSoundHookIntValue(hook).ToString();
        }

        public static string GetWinposstr(Connection connection, OpenConnectionMode openConnectionMode)
        {
            return connection.RDP.Winposstr;
        }

        /// <summary>
        /// Does nothing if gatewayId is empty, if connection.RDP is null, or if the referenced
        /// connection is missing or is not RDPConfigured. Otherwise, the ten gateway fields are
        /// overwritten on the target.
        /// </summary>
        public static void InjectGateway(Connection connection, string gatewayId)
        {
            if (!string.IsNullOrEmpty(gatewayId) && connection.RDP != null)
            {
                var gateway = ConnectionManager.FindConnection(gatewayId);
                if (gateway != null && gateway.ConnectionType == ConnectionType.RDPConfigured)
                {
                    // The values copied below come from the object Prepare returns, which replaces
                    // the looked-up connection in gateway.
                    gateway = ConnectionService.Prepare(gateway, imitationMode: true);
                    connection.RDP.GatewayHostname = gateway.RDP.GatewayHostname;
                    connection.RDP.GatewayDomain = gateway.RDP.GatewayDomain;
                    connection.RDP.PingForGateway = gateway.RDP.PingForGateway;
                    connection.RDP.GatewayPassword = gateway.RDP.GatewayPassword;
                    connection.RDP.GatewayUserName = gateway.RDP.GatewayUserName;
                    connection.RDP.GatewayUsageMethod = gateway.RDP.GatewayUsageMethod;
                    connection.RDP.GatewayCredentialConnectionID = gateway.RDP.GatewayCredentialConnectionID;
                    connection.RDP.GatewayCredentialsSource = gateway.RDP.GatewayCredentialsSource;
                    connection.RDP.GatewayProfileUsageMethod = gateway.RDP.GatewayProfileUsageMethod;
                    connection.RDP.GatewayPersonalConnectionID = gateway.RDP.GatewayPersonalConnectionID;
                    // This acts as a logical OR: the gateway can switch redirection on, but it
                    // never switches off a flag the connection already set.
                    if (!connection.RDP.UseRedirectionServerName)
                        connection.RDP.UseRedirectionServerName = gateway.RDP.UseRedirectionServerName;
                    // The connection's own LoadBalanceInfo and WorkspaceId take priority; the
                    // gateway's values are used only to fill empty ones.
                    if (string.IsNullOrEmpty(connection.RDP.LoadBalanceInfo))
                        connection.RDP.LoadBalanceInfo = gateway.RDP.LoadBalanceInfo;
                    if (string.IsNullOrEmpty(connection.RDP.WorkspaceId))
                        connection.RDP.WorkspaceId = gateway.RDP.WorkspaceId;
                }
            }
        }

        /// <summary>
        /// Scans every culture and returns the first one whose formatted layout ID equals layoutID.
        /// A null or empty ID, or one with no match, gives InvariantCulture.
        /// </summary>
        private static CultureInfo GetCultureInfoFromLayoutID(string layoutID)
        {
            if (!string.IsNullOrEmpty(layoutID))
            {
                var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
                for (var i = 0; i < cultures.Length; i++)
                {
                    // Formats KeyboardLayoutId as uppercase hex left-padded with '0' to eight
                    // characters: 1033 becomes "409" and then "00000409". The comparison is exact,
                    // so a lowercase or shorter layoutID such as "409" never matches.
                    if (cultures[i].KeyboardLayoutId.ToString("X").PadLeft(8, "0".ToCharArray()[0])
                        == layoutID)
                        return cultures[i];
                }
            }

            return CultureInfo.InvariantCulture;
        }

        public class RDPServerInfo
        {
            public string ServerName { get; set; }
            public string UserName { get; set; }
        }
    }
}
