/*
 * Sends writes and commands to the remote server's web API for users, validation codes,
 * subscriptions, settings, two-factor data, logs, to-dos, history, password configuration,
 * handbook pages and proxy checks. Each public method has Provider build the request, webHelper
 * send it as a POST or GET, and SendActionExecution run that call and hand back its result. Where
 * the lambda yields an InfoDataEntity or InfoMultipleDataEntity but the method returns the payload
 * type, the SendActionExecution overload used there returns the contained data instead of the
 * envelope. Two pieces of shared state are touched: the cvo flag, which blocks nested proxy
 * checks, and the session's two-factor data, which is refreshed after a successful save.
 */
using System;
using System.Web.Services.Description;
using System.Runtime.Serialization.Json;

using RestSharp;
using Newtonsoft.Json;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.Twilio.Model;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.OAuth;
using Daldevel.RemoteDesktopManager.SaveConnectionVariables;
using Daldevel.RemoteDesktopManager.TwilioManagement;
using Daldevel.RemoteDesktopManager.Utils;
using Daldevel.RemoteDesktopManager.WebServices;
using Daldevel.Server.Models;
using Daldevel.Utils;
using Microsoft.IdentityModel.Tokens;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Connection = Daldevel.RemoteDesktopManager.Business.Connections.Connection;

using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public sealed partial class RDMSWebApiClient : IRDMSClient
	{
		#region RDMS

		#region User

        /// <summary>
        /// The user and saveElement go to the server in one POST, and the server's result entity is
        /// passed back to the caller as it is.
        /// </summary>
        public BaseResultEntity SaveUser(UserEntity user, SaveUserElement saveElement)
        {
            return SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.PostUser(user, saveElement)); });
        }

        public BaseResultEntity UpdateUserName(UserEntity user)
        {
            return SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.UpdateUserName(user)); });
        }

        public BaseResultEntity SaveSecurityGroupsAssignments(Guid securityGroupId, SecurityGroupAssignment[] assigments)
        {
            return SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.SetSecurityGroupsAssignments(securityGroupId, assigments)); });
        }
        #endregion

		#region Mail
        public BaseResultEntity SendValidationCodeEmail()
        {
            // PrepareLogin runs before the request is built, and every validation-code sender in
            // this file, e-mail or SMS, calls it first.
            this.PrepareLogin();

            return SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.SendValidationCodeEmail()); });
        }

        public BaseResultEntity SendValidationCodeEmail(string receipient, string secretKey)
        {
            this.PrepareLogin();

            return SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.SendValidationCodeEmail(receipient, secretKey)); });
        }

        public BaseResultEntity SendValidationCodeEmail(Guid userID, string receipient, string secretKey)
        {
            this.PrepareLogin();

            return SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.SendValidationCodeEmail(userID, receipient, secretKey)); });
        }
        #endregion

		#region Sms

		public Message SendValidationCodeSms()
		{
			this.PrepareLogin();

			// Only the parameterless SMS overload sends a GET; the other two overloads POST the
			// recipient and secret key. All three return the Message unwrapped from InfoDataEntity
			// rather than the envelope.
			return SendActionExecution(() => webHelper.GetRequest<InfoDataEntity<Message>>(Provider.SendValidationCodeSMS()));
		}

		public Message SendValidationCodeSms(string receipient, string secretKey)
		{
			this.PrepareLogin();

			return SendActionExecution(() => webHelper.PostRequest<InfoDataEntity<Message>>(Provider.SendValidationCodeSMS(receipient, secretKey)));
		}

        public Message SendValidationCodeSms(Guid userID, string receipient, string secretKey)
        {
            this.PrepareLogin();

            return SendActionExecution(() => webHelper.PostRequest<InfoDataEntity<Message>>(Provider.SendValidationCodeSMS(userID, receipient, secretKey)));
        }

        #endregion


        #region Subscription

        public SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
        {
            // A null or empty array returns a new empty array without calling the server, so
            // callers get zero items back and never null.
            if (ArrayUtils.IsNullOrEmpty(subscriptions)) return new SaveInfoItem[0];

            return SendActionExecution(() => { return webHelper.PostRequest<InfoMultipleDataEntity<SaveInfoItem>>(Provider.SaveSubscriptions(subscriptions)); });
        }

        #endregion

        #region UserSettings

        public BaseResultEntity SaveUserSettings(string xml)
        {
            return SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.PostUserSettings(xml)); });
        }

        public BaseResultEntity SaveUserRoamingSetting(UserRoamingSettingModel roamingSetting)
        {
            return SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.PostUserRoamingSettings(roamingSetting)); });
        }
        #endregion

        #region Security

        public BaseResultEntity SaveTwoFactorInfo(TwoFactorInfo twoFactorInfo)
        {
            this.PrepareLogin();

            // Unlike the overload that takes a user ID, this one calls PrepareLogin before saving
            // and always treats the data as the current user's.
            BaseResultEntity result = SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.SaveTwoFactorInfo(twoFactorInfo)); });
            // Only on success is the cached two-factor data in the security sub data source
            // cleared and the session's TwoFactorInfo replaced, so later reads match what was
            // saved. On any other result both caches are left as they were.
            if (result.Result == ResultEnum.Success)
            {
                ((RDMSSecuritySubDataSource)DataSource.Security).ResetCachedUserTwoFactorInfo();
                DataSource.TwoFactorInfo = twoFactorInfo;
            }
            return result;
        }

        public BaseResultEntity SaveTwoFactorInfo(string userSecurityEntityID, TwoFactorInfo twoFactorInfo)
        {
            BaseResultEntity result = SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.SaveTwoFactorInfo(userSecurityEntityID, twoFactorInfo)); });
            if (result.Result == ResultEnum.Success)
            {
                ((RDMSSecuritySubDataSource) DataSource.Security).ResetCachedUserTwoFactorInfo();
                // The session copy is replaced only when the saved record belongs to the logged-in
                // user; saving for another user clears the shared cache but keeps the current
                // user's TwoFactorInfo. Guid.Parse runs after the request has already been sent,
                // so an ID string that is not a GUID throws a FormatException here even when the
                // save succeeded.
                if (DataSource.LoginInfo.User.UserSecurity.ID == Guid.Parse(userSecurityEntityID))
                {
                    DataSource.TwoFactorInfo = twoFactorInfo;
                }
            }
            return result;
        }

        public void SetResetTwoFactor(string userID, bool resetTwoFactor)
        {
            // NoLog is passed to SendActionExecution, and the returned result entity is discarded,
            // so callers cannot see whether the reset succeeded.
            SendActionExecution(() => webHelper.PostRequest<BaseResultEntity>(Provider.ResetTwoFactor(userID, resetTwoFactor)), ExecuteActionLogMode.NoLog);
        }

        public BaseResultEntity UnlockUsers(string[] users)
        {
            return SendActionExecution(() => webHelper.PostRequest<BaseResultEntity>(Provider.UnlockUsers(users)));
        }

        #endregion

        #region Log
        public BaseResultEntity UpdateLogEntry(ConnectionLogEntity logEntry)
        {
            // The POST is typed as SaveInfoEntity, but callers receive it as BaseResultEntity.
            return SendActionExecution(() => { return webHelper.PostRequest<SaveInfoEntity>(Provider.PostLogEntry(logEntry)); });
        }

        public BaseResultEntity UpdateLogEntryEnd(LogConnectionClosedInfo logEntryId, DateTime endDateTime, string closePrompt)
        {
            // The log entry ID, end time and close prompt are posted together, and the server's
            // response entity is returned.
            return SendActionExecution(() => { return webHelper.PostRequest<SaveInfoEntity>(Provider.EndLogEntry(logEntryId, endDateTime, closePrompt)); });
        }
        #endregion//Log

        #region TodoEntity
        public BaseResultEntity SaveTodo(TodoEntity todo)
        {
            return SendActionExecution(() => { return webHelper.PostRequest<SaveInfoEntity>(Provider.SaveTodo(todo)); });
        }
        #endregion

        #region History

        public void TruncateHistory(DateTime date)
        {
            // ToUniversalTime shifts a Local or Unspecified value by the machine's offset and
            // leaves a Utc value unchanged, so the cutoff reaches the server in UTC. The call runs
            // with NoLog, and its result is discarded.
            SendActionExecution(() => webHelper.PostRequest<SaveInfoEntity>(Provider.TruncateHistory(date.ToUniversalTime())), ExecuteActionLogMode.NoLog);
        }

        #endregion

        #region Password configuration
        public BaseResultEntity UpdatePasswordConfiguration(PasswordConfiguration passwordConfiguration)
        {
            return SendActionExecution(() => { return webHelper.PostRequest<SaveInfoEntity>(Provider.PostPasswordConfiguration(passwordConfiguration)); });
        }

        #endregion//Password configuration

        #region Connection

        public ConnectionHandbookPage UpdateConnectionHandbookPage(ConnectionHandbookPage connectionHandbookPage)
        {
            // The page is returned as the server sent it back inside InfoDataEntity, not the
            // instance that was passed in.
            return SendActionExecution(() => { return webHelper.PostRequest<InfoDataEntity<ConnectionHandbookPage>>(Provider.UpdateConnectionHandbookPage(connectionHandbookPage)); });
        }

        public BaseResultEntity UpdateConnectionHandbookPageSummaries(ConnectionHandbookPageSummary[] summaries)
        {
            return SendActionExecution(() => { return webHelper.PostRequest<BaseResultEntity>(Provider.UpdateConnectionHandbookPageSummaries(summaries)); });
        }

        #endregion

        #region Server Type

        /// <summary>
        /// True means SendActionExecution returned a non-null entity; false means either a null
        /// result or a touch already in progress on this instance.
        /// </summary>
        public bool TouchProxy()
        {
            // cvo is set only by this method. While a touch is running, a nested call returns
            // false at once instead of sending a second request.
            if (cvo) return false;

            cvo = true;

            try
            {
                return SendActionExecution(() => webHelper.GetRequest<BaseResultEntity>(Provider.TouchProxy())) != null;
            }
            finally
            {
                // The finally block clears the flag even when the request throws, so one failure
                // does not block later touches.
                cvo = false;
            }
        }

        public ServerUserType[] SupportedServerUserTypes()
        {
            // The server's list is unwrapped from InfoMultipleDataEntity and returned as an array.
            return SendActionExecution(() => webHelper.GetRequest<InfoMultipleDataEntity<ServerUserType>>(this.Provider.SupportedServerUserTypes()));
        }

        #endregion

		#endregion//RDMS

	}
}
