/*
 * Extends a PAM credential with a set of scan configurations and a team-folder flag, so a provider
 * can be built from an existing credential and then given scans. The copying constructor assigns
 * the listed credential properties one by one, leaving ScanConfigurations null and
 * CreateTeamFolder false until set; AddScanConfiguration then grows the array one entry at a time.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.Server.Managers.Pam.Enums;
using Daldevel.Server.NetworkDiscovery.Dto;
using System;
using System.Linq;
using System.Security;

namespace Daldevel.Server.Pam.Dto
{
    public class PamProvider : PamCredential
    {

       public PamProvider() { }


        /// <summary>
        /// Creata a PAM Provider with data from a PAM Credential
        /// </summary>
        /// <param name="c">PAM Credentials to create the provider from</param>
        public PamProvider(PamCredential c)
        {
            // Only the properties assigned below are carried over from the credential; any other
            // member of PamCredential is not copied by this constructor.
            this.ID = c.ID;
            this.FolderID = c.FolderID;
            this.AdminCredentialID = c.AdminCredentialID;
            this.PasswordTemplateIdentifier = c.PasswordTemplateIdentifier;
            this.Tags = c.Tags;
            this.CheckoutID = c.CheckoutID;
            this.Label = c.Label;
            this.CredentialType = c.CredentialType;
            this.Data = c.Data;
            this.ProtectedDataType = c.ProtectedDataType;
            this.PamAccount = c.PamAccount;
            this.Protocol = c.Protocol;
            this.Username = c.Username;
            this.Password = c.Password;
            this.SecurePassword = c.SecurePassword;
            this.EncryptedData = c.EncryptedData;
            this.EncryptedPassword = c.EncryptedPassword;
            this.IPAddress = c.IPAddress;
            this.DomainName = c.DomainName;
            this.Port = c.Port;
            this.Deleted = c.Deleted;
            this.AutoResetPasswordOnCheckIn = c.AutoResetPasswordOnCheckIn;
            this.PreventCheckout = c.PreventCheckout;
            this.LastHeartbeatDateTime = c.LastHeartbeatDateTime;
            this.LastHeartbeatSuccessful = c.LastHeartbeatSuccessful;
            this.CheckoutReasonMode = c.CheckoutReasonMode;
            this.CheckoutApprovalMode = c.CheckoutApprovalMode;
            this.CheckoutDefaultTime = c.CheckoutDefaultTime;
            this.CreatedBy = c.CreatedBy;
            this.CreatedDateTime = c.CreatedDateTime;
            this.UpdatedBy = c.UpdatedBy;
            this.UpdatedDateTime = c.UpdatedDateTime;
            this.ViewPasswordCredentialPermission = c.ViewPasswordCredentialPermission;
            this.BrokeringCredentialPermission = c.BrokeringCredentialPermission;
        }

        public void AddScanConfiguration(ScanConfigurationDto s)
        {
            // A null array means no scans have been added yet, so the first entry creates a
            // one-element array and returns before Contains would be called on null.
            if(ScanConfigurations == null)
            {
                this.ScanConfigurations = new ScanConfigurationDto[] { s };
                return;
            }
            // Duplicates are detected with the equality of ScanConfigurationDto, so adding an
            // equal entry again leaves the array unchanged.
            if (this.ScanConfigurations.Contains(s))
            {
                return;
            }
            // The array is rebuilt through a list and replaced: two entries plus a new one yield a
            // fresh array of length three, and any caller still holding the old array does not see
            // the addition.
            var tempList = ScanConfigurations.ToList();
            tempList.Add(s);
            ScanConfigurations = tempList.ToArray();
        }

        public ScanConfigurationDto[] ScanConfigurations { get; set; }
        public bool CreateTeamFolder { get; set; }

    }

}
