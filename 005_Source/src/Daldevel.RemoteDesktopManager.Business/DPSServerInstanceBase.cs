namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a Devolutions Password Server instance administered locally: its database, how its users sign
    /// in, how it sends e-mails and its limits.
    /// </summary>
    public class DPSServerInstanceBase
    {
        public bool AllowLoginEmail { get; set; }

        public bool AuthenticationWithAzureAD { get; set; }

        public bool AuthenticationWithDatabase { get; set; }

        public bool AuthenticationWithDomain { get; set; }

        public bool AuthenticationWithLocalMachine { get; set; }

        public bool AuthenticationWithMembership { get; set; }

        public string ConnectionString { get; set; }

        public bool EmailEnabled { get; set; }

        public bool EmailEnableSSL { get; set; }

        public string EmailHost { get; set; }

        public string EmailPassword { get; set; }

        public int EmailPort { get; set; }

        public string EmailSendAs { get; set; }

        public string EmailUserName { get; set; }

        public bool IsEntryExpiringNotificationSupported { get; set; }

        public bool IsSqlAzure { get; set; }

        /// <summary>The number of users the licences allow; below zero, no limit.</summary>
        public int MaxUserCount { get; set; }

        public string PhysicalPath { get; set; }

        public SecurityProviderConfigurationResult ServerSecurityProviderConfiguration { get; set; }

        public string TemplateDirectory { get; set; }

        public string Url { get; set; }

        public string Version { get; set; }

        public string WebApplicationFullName { get; set; }
    }
}
