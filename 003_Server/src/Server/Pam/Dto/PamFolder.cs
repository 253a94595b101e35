/*
 * Describes a folder with its checkout settings, its three permission settings, and the IDs of its
 * credentials and approvers.
 */
using Daldevel.Server.Entities;
using Daldevel.Server.Managers.Pam.Enums;
using System;

namespace Daldevel.Server.Pam.Dto
{
    public class PamFolder
    {
        public Guid? ID { get; set; }
        public Guid? FolderID { get; set; }
        public CheckoutReasonMode? CheckoutReasonMode { get; set; }
        public CheckoutApprovalMode? CheckoutApprovalMode { get; set; }
        public int? CheckoutTime { get; set; }

        /// <summary>
        /// Root depends only on FolderID being null, not on ID; for example, a folder with ID set
        /// and FolderID null is root.
        /// </summary>
        public bool IsRoot {
            get {
                return FolderID == null;
            }
            
        }

        public SecurityPermissionEntity AccessPermission { get; set; }

        public SecurityPermissionEntity ViewPasswordCredentialPermission { get; set; }

        public SecurityPermissionEntity BrokeringCredentialPermission { get; set; }

        public string Name { get; set; }
        public Guid[] CredentialIDs { get; set; }
        public Guid[] ApproverIDs { get; set; }
    }
}
