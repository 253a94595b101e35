namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Two-factor authentication with a code sent by SMS.
    /// </summary>
    public class SmsTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        /// <summary>
        /// The SMS set-up in progress: the phone number and the code the user is to type back.
        /// </summary>
        public static TwoFactorInfo TwoFactorUserinfo { get; set; }

        public override TwoFactorAuthenticationType AuthenticationType
        {
            get { return TwoFactorAuthenticationType.SMS; }
        }
    }
}
