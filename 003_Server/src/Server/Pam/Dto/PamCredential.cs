/*
 * Carries one credential record with its connection details, checkout settings, heartbeat state,
 * audit fields and permission settings. Members marked JsonIgnore, namely the SecureString copies
 * and the encrypted strings, are left out of Newtonsoft JSON in both directions, while the plain
 * Password, SudoPassword and Data properties are not excluded. Most value fields are nullable, so
 * an unset field stays distinct from false, zero or a default enum value.
 */
using Daldevel.Server.Entities;
using Daldevel.Server.Managers.Pam.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace Daldevel.Server.Pam.Dto
{
    public class PamCredential
    {
        public Guid? ID { get; set; }
        public Guid? FolderID { get; set; }
        public string FolderName { get; set; }
        public Guid? AdminCredentialID { get; set; }
        public string PasswordTemplateIdentifier { get; set; }
        public String[] Tags { get; set; }
        public Guid? CheckoutID { get; set; }
        public string Label { get; set; }
        public Nullable<CredentialType> CredentialType { get; set; }
        public Nullable<Distribution> Distribution { get; set; }
        public string Data { get; set; }
        public Nullable<ProtectedDataType> ProtectedDataType { get; set; }
        public Nullable<bool> PamAccount { get; set; }
        public Nullable<Protocol> Protocol { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string SudoPassword { get; set; }
        [JsonIgnore]
        public SecureString SecurePassword { get; set; }
        [JsonIgnore]
        public SecureString SecureSudoPassword { get; set; }
        [JsonIgnore]
        public string EncryptedData { get; set; }
        [JsonIgnore]
        public string EncryptedPassword { get; set; }
        [JsonIgnore]
        public string EncryptedSudoPassword { get; set; }
        public string IPAddress { get; set; }
        public string[] DomainName { get; set; }
        public Nullable<int> Port { get; set; }
        public Nullable<bool> Deleted { get; set; }
        public Nullable<bool> AutoResetPasswordOnCheckIn { get; set; }
        public Nullable<bool> PreventCheckout { get; set; }
        public Nullable<DateTime> LastHeartbeatDateTime { get; set; }
        public Nullable<bool> LastHeartbeatSuccessful { get; set; }
        public Nullable<CheckoutReasonMode> CheckoutReasonMode { get; set; }
        public Nullable<CheckoutApprovalMode> CheckoutApprovalMode { get; set; }
        public Nullable<int> CheckoutDefaultTime { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<DateTime> CreatedDateTime { get; set; }
        public string UpdatedBy { get; set; }
        public Nullable<DateTime> UpdatedDateTime { get; set; }

        /// <summary>
        /// The two permission settings, one for viewing the password and one for brokering, are not
        /// marked JsonIgnore, so they travel with the record.
        /// </summary>
        public SecurityPermissionEntity ViewPasswordCredentialPermission { get; set; }

        public SecurityPermissionEntity BrokeringCredentialPermission { get; set; }

        /// <summary>
        /// Treats an unset PamAccount as false.
        /// </summary>
        [JsonIgnore]
        public bool IsPamAccount
        {
            get
            {
                return PamAccount.GetValueOrDefault(false);
            }
        }

        /// <summary>
        /// Returns the first entry of DomainName, or null when the array is null or empty; for
        /// example, ["one", "two"] gives "one".
        /// </summary>
        [JsonIgnore]
        public string MainDomainName
        {
            get
            {
                if(DomainName != null)
                {
                    return DomainName.FirstOrDefault();
                }
                return null;
            }
        }

    }
}
