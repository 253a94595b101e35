using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class WebServerInfo
    {
        public bool AuthenticationWithAzureAD { get; set; }

        public bool AuthenticationWithDomain { get; set; }

        public TwoFactorAuthenticationType[] AvailableAlternateTwoFactorTypes { get; set; }

        public bool BackupEnabled { get; set; }

        public int DatabaseVersion { get; set; }

        public string DomainName { get; set; }

        /// <summary>Why the server could not be reached (set here when <see cref="Failed"/>, not sent by the server).</summary>
        [JsonIgnore]
        [XmlIgnore]
        public Exception Exception { get; set; }

        public bool Failed { get; set; }

        public bool? Is2FATwilioActivated { get; set; }

        public bool LoginEmailEnabled { get; set; }

        public bool PamEnabled { get; set; }

        public bool? ProxyEnabled { get; set; }

        public PublicKey PublicKey { get; set; }

        public bool SupportsAzureADAuthentication { get; set; }

        public bool SupportsChildGroupRename { get; set; }

        public bool SupportsEncryptedDuoFields { get; set; }

        public bool SupportsMarkAsClosedRunnings { get; set; }

        public bool SupportsRoleAssignment { get; set; }

        public bool SupportsSecurityGroupAssignment { get; set; }

        /// <summary>The two factor authentication the server asks for when the user has none configured.</summary>
        public TwoFactorAuthenticationType TwoFactorDefault { get; set; }

        public bool SupportsSeparateDataSourceSettingsSavingAPIs { get; set; }

        public bool SupportsServerAdminActionsLogging { get; set; }

        public bool SupportsServerDiagnostics { get; set; }

        public bool SupportsUserLicenceTypeMode { get; set; }

        public bool SupportsUserListItem { get; set; }

        public TwoFactorUsageType TwoFactorUsageType { get; set; }

        public bool WindowsAuthenticationEnabled { get; set; }
    }
}
