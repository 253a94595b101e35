namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A VPN was closed; the entry ends now unless set otherwise.
    /// </summary>
    public class LogVPNClosedInfo : LogConnectionInfo
    {
        public LogVPNClosedInfo()
        {
            this.SetEndedNow();
        }
    }
}
