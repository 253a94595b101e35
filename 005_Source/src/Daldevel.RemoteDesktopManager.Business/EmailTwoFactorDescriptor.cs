namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Two-factor authentication with a code sent by e-mail.
    /// </summary>
    public class EmailTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public override TwoFactorAuthenticationType AuthenticationType
        {
            get { return TwoFactorAuthenticationType.Email; }
        }
    }
}
