namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Two-factor authentication against a RADIUS server.
    /// </summary>
    public class RadiusTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public override TwoFactorAuthenticationType AuthenticationType
        {
            get { return TwoFactorAuthenticationType.Radius; }
        }
    }
}
