namespace Daldevel.RemoteDesktopManager.Business
{
    public class TwoFactorInfo
    {
        public string AccountName { get; set; }

        public TwoFactorAuthenticationType AuthenticationType { get; set; }

        public DuoCapability DuoSelectedCapability { get; set; }

        public string DuoSelectedDeviceID { get; set; }

        public bool IsConfigured { get; set; }

        public bool IsPreConfigured { get; set; }

        public string Key { get; set; }

        public string ValidationCode { get; set; }
    }
}
