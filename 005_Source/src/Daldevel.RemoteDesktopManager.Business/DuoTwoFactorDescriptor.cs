namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Two-factor authentication with Duo (push, phone call or passcode).
    /// </summary>
    public class DuoTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public override TwoFactorAuthenticationType AuthenticationType
        {
            get { return TwoFactorAuthenticationType.Duo; }
        }
    }
}
