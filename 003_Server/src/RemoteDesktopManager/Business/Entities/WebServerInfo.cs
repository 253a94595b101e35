namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class WebServerInfo
    {
        public bool AuthenticationWithAzureAD { get; set; }

        public bool AuthenticationWithDomain { get; set; }

        public bool BackupEnabled { get; set; }

        public int DatabaseVersion { get; set; }

        public string DomainName { get; set; }

        public bool Failed { get; set; }

        public bool? Is2FATwilioActivated { get; set; }

        public bool LoginEmailEnabled { get; set; }

        public bool PamEnabled { get; set; }

        public bool? ProxyEnabled { get; set; }

        public PublicKey PublicKey { get; set; }

        public bool SupportsAzureADAuthentication { get; set; }

        public bool SupportsChildGroupRename { get; set; }

        public bool SupportsMarkAsClosedRunnings { get; set; }

        public bool SupportsRoleAssignment { get; set; }

        public bool SupportsSecurityGroupAssignment { get; set; }

        public bool SupportsSeparateDataSourceSettingsSavingAPIs { get; set; }

        public bool SupportsServerAdminActionsLogging { get; set; }

        public bool SupportsServerDiagnostics { get; set; }

        public bool SupportsUserLicenceTypeMode { get; set; }

        public bool SupportsUserListItem { get; set; }

        public bool WindowsAuthenticationEnabled { get; set; }
    }
}
