/*
 * Handles privileged access credentials: reading the brokering tree and one credential for
 * brokering, checking credentials out and in, and fetching a credential's password. Check-in looks
 * up the credential's checkouts, finds the current user's active one and sends it back marked
 * Ended. The password arrives session-encrypted and is decrypted into a SecureString.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Server.ApiWrapper.Models.Pam.Dto;
using Daldevel.Server.EntryNextAction;
using Daldevel.Server.Managers.Pam.Enums;
using Daldevel.Server.Pam.Dto;
using Daldevel.Utils;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		#region PAM

		public InfoDataEntity<BrokeringTreeItem> GetPamBrokeringTree()
		{
			return this.GetPamDataRequest<BrokeringTreeItem>("/pam/credentials/brokering/tree");
		}

		public InfoDataEntity<PamCredentialForBrokering> GetPamCredentialsForBrokeringById(Guid credentialId)
		{
			return this.GetPamDataRequest<PamCredentialForBrokering>($"/pam/credentials/brokering/{credentialId}");
		}

		public InfoDataEntity<EntryNextAction.EntryNextAction> GetPamNextAction(Guid connectionId)
		{
			// The next action is read from a connection route rather than a PAM route, using the
			// plain data helper.
			return this.GetInfoDataRequest<EntryNextAction.EntryNextAction>($"/connection/{connectionId}/next-action");
		}

		public InfoDataEntity<PamCheckout> CheckoutPamCredential(PamCheckout checkout)
		{
			return this.PostPamRequest<PamCheckout>("/pam/checkouts", checkout);
		}

		public InfoDataEntity<PamCheckout[]> GetPamCheckoutForCredential(Guid credentialId)
		{
			return GetPamDataRequest<PamCheckout[]>($"/pam/checkouts?credentialID={credentialId}");
		}

		public SaveResult PamCheckin(Guid currentUserId, Guid credentialId)
		{
			var checkoutResult = GetPamCheckoutForCredential(credentialId);
			// If the lookup fails, its own result code is returned and nothing further happens.
			if (checkoutResult.Result != SaveResult.Success)
				return checkoutResult.Result;

			// Picks the first checkout that belongs to currentUserId and is still Active; if there
			// is none, the result is NotFound.
			PamCheckout activeCheckout = checkoutResult.Data.FirstOrDefault(checkout => checkout.UserID.Value == currentUserId && checkout.Status == CheckoutStatus.Active);
			if (activeCheckout == null)
				return SaveResult.NotFound;

			activeCheckout.Status = CheckoutStatus.Ended;
			// The whole updated checkout is sent back, and only the Result of the PUT is returned.
			return PutPamRequest($"/pam/checkouts/{activeCheckout.ID}", activeCheckout).Result;
		}

		public InfoDataEntity<System.Security.SecureString> GetPamPassword(Guid credentialId)
		{
			InfoDataEntity<string> encryptedResult = this.GetPamDataRequest<string>($"/pam/passwords/{credentialId}");
			// Built from encryptedResult's result info; Data is the session-decrypted password
			// converted to a SecureString.
			return new InfoDataEntity<System.Security.SecureString>(encryptedResult)
			{
				Data = SessionDecrypt(encryptedResult.Data).ToSecureString()
			};
		}
		#endregion
	}
}
