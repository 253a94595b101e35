namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// No two-factor authentication.
    /// </summary>
    public class NoTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public override TwoFactorAuthenticationType AuthenticationType
        {
            get { return TwoFactorAuthenticationType.None; }
        }
    }
}
