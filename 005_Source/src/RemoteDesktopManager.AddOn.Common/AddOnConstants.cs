namespace RemoteDesktopManager.AddOn.Common
{
    public static class AddOnConstants
    {
        public const string ServiceNameOfflineService = "OfflineService";
        public const string ServiceNameOptionService = "OptionService";
        public const string ServiceNamePMProService = "PMProService";
        public const string ServiceNamePasswordBoxService = "PasswordBoxService";
        public const string ServiceNamePasswordStrengthService = "PasswordStrengthService";
        public const string ServiceNamePasswordTemplateService = "PasswordTemplateService";
        public const string ServiceNamePingService = "PingService";
    }
}
