/*
 * Wraps server API operations for the client side. Most public methods build a small call object
 * with Owner set to this client, run its Invoke through ExecuteAction, ExecuteResultAction or
 * ExecuteDataAction, and turn the returned entity into a value, null or false. A few methods go
 * straight through ApiClient instead, which logs in through DataSource, retrying when needed,
 * before handing back the web client, and ends the transaction on every exit. Cancellation state
 * lives on webClient when there is one, and otherwise in a local field, so both paths read and
 * write the same flag.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Server.ApiWrapper;
using Daldevel.Server.Pam.Dto;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public sealed partial class RDMSWebApiClient : IRDMSClient
    {
        public byte[] DownloadRecording(Guid recordingId)
        {
            var call = new DownloadRecordingCall { Owner = this, RecordingId = recordingId };
            var result = ExecuteAction<InfoDataEntity<byte[]>>(call.Invoke, ExecuteActionLogMode.None);

            // A null result and any non-success result both come back as null, so callers cannot
            // tell a failed download from a missing one.
            return result == null || result.Result != ResultEnum.Success ? null : result.Data;
        }
        private const string ApiPrefix = "/api/";
        private bool m_verifyNeedUpgradeDatabase;
        private bool m_verifyNeedBackup;
        private bool m_userCanceled;
        private RDMSConnectionDataSource m_dataSource;
        private RDMSWebClient m_webClient;

        public ConnectionLastUsageEntity[] GetConnectionLastUsageLog()
        {
            // Yields null when ApiClient is null, which happens after a cancel or after every
            // login attempt has failed.
            return ApiClient?.GetConnectionLastUsageLog().Data;
        }

        public string LoginAzure(string username)
        {
            // Returns an empty string when Azure authentication is unavailable, which differs from
            // the null returned when authentication throws.
            if (!AzureAuthManager.Valid)
                return string.Empty;

            try
            {
                var task = AzureAuthManager.Authenticate(username);
                // Wait blocks the calling thread, and a fault surfaces wrapped in an
                // AggregateException, which is why the catch inspects InnerException rather than
                // the exception itself.
                task.Wait();
                return task.Result;
            }
            catch (Exception ex)
            {
                if (ex.InnerException is UserCancelConnectionException)
                {
                    UserCanceled = true;
                }

                return null;
            }
            finally
            {
                // Runs on both success and failure, so the bearer token always matches the latest
                // AuthResult and is cleared when there is none.
                if (AzureAuthManager.AuthResult != null)
                {
                    webClient.BearerToken = AzureAuthManager.AuthResult.AccessToken;
                }
                else
                {
                    webClient.BearerToken = null;
                }
            }
        }
        public RDMSConnectionDataSource DataSource
        {
            get => m_dataSource;
            set => m_dataSource = value;
        }

        public bool UserCanceled
        {
            // Reads from webClient when it exists, so a flag set before the client was created
            // stays in the local field.
            get => webClient == null ? m_userCanceled : webClient.UserCanceled;
            set
            {
                if (webClient != null)
                    webClient.UserCanceled = value;
                else
                    m_userCanceled = value;
            }
        }
        
        /// <summary>
        /// The web client of a logged-in session: logs in first when needed.
        /// </summary>
        private RDMSWebClient ApiClient
        {
            get
            {
                try
                {
                    // Test-login mode makes a single attempt with no retry loop and returns
                    // webClient even if the user canceled.
                    if (DataSource.TestLoginMode)
                    {
                        DataSource.Login(!DataSource.IsTwoFactorServerRequired);
                        return webClient;
                    }

                    // Makes one attempt for each value from RetryCount.Infinite down to
                    // RetryCount.NotSet. Only the first pass passes true to Login, and later
                    // passes pass false.
                    for (int i = (int) RetryCount.Infinite; i >= (int) RetryCount.NotSet; i--)
                    {
                        try
                        {
                            DataSource.Login(i == (int) RetryCount.Infinite);

                            if (UserCanceled)
                                return null;

                            return webClient;
                        }
                        catch (Exception ex)
                        {
                            // Going offline counts as ready rather than as an error, so
                            // cancellation is cleared before the exception propagates to the
                            // caller.
                            if (ErrorManager.IsException<GoOfflineException>(ex))
                            {
                                ConnectionManager.IsReady = true;
                                UserCanceled = false;
                                throw;
                            }

                            // An explicit user cancel marks the connection not ready and records
                            // the cancel, then rethrows instead of retrying.
                            if (ErrorManager.IsException<UserCancelConnectionException>(ex))
                            {
                                ConnectionManager.IsReady = false;
                                UserCanceled = true;
                                throw;
                            }

                            ConnectionManager.IsReady = false;
                            
                            if(UserCanceled)
                                return null;

                            // Only login failures and retry requests lead to another pass, and
                            // every other exception propagates unchanged.
                            if (!(ex is RDMSLoginException || ex is ActionFailedRetryException))
                                throw;

                            // On the last pass the loop gives up by flagging a cancel and
                            // returning null, so callers see the same outcome as a user cancel.
                            if (i == (int) RetryCount.NotSet)
                            {
                                UserCanceled = true;
                                return null;
                            }
                        }
                    }
                    return null;
                }
                finally
                {
                    // EndTransaction runs on every exit path, whether the getter returns a client,
                    // returns null or throws.
                    EndTransaction();
                }
            }
        }

        #region Helper tools

        /// <summary>
        /// A null source maps to null. Note that Message becomes ErrorMessage and UserLicenceType
        /// becomes UserLicenseType in the copy.
        /// </summary>
        public static RDMSLoginInfo ToRDMSLogin(LoginEntity source)
        {
            if (source == null)
                return null;

            return new RDMSLoginInfo(source.SessionKey, source.UserEntity, source.ServerInfo, source.DatabaseVersion)
            {
                DebugInfo = source.DebugInfo,
                Result = source.Result,
                ProfilerLogs = source.ProfilerLogs,
                NeedToChangePasswordID = source.NeedToChangePasswordID,
                TwoFactorEntity = source.TwoFactorEntity,
                ErrorMessage = source.Message,
                UserLicenseType = source.UserLicenceType
            };
        }

        #endregion

        /// <summary>
        /// The entity from ExecuteResultAction is returned as is, so its Result field carries the
        /// success or failure.
        /// </summary>
        public BaseResultEntity AddLogEntry(ConnectionLogEntity logEntry)
        {
            var call = new AddLogEntryCall { Owner = this, LogEntry = logEntry };
            var result =
                ExecuteResultAction<SaveInfoEntity>(call.Invoke);

            return result;
        }
        public BaseResultEntity AddUser(UserEntity user, string password)
        {
            var call = new AddUserCall { Owner = this, User = user, Password = password };
            var result =
                ExecuteResultAction<BaseResultEntity>(call.Invoke);

            return result;
        }

        public void BackupNow()
        {
            // The returned entity is discarded, so the caller gets no report of whether the backup
            // ran.
            ExecuteAction<InfoDataEntity<bool>>(RunBackup, ExecuteActionLogMode.None);
        }
        public BaseResultEntity ChangePassword(Guid changePasswordID, string newPassword)
        {
            var call = new ChangePasswordByIdCall { Owner = this, ChangePasswordID = changePasswordID, NewPassword = newPassword };
            var result =
                ExecuteResultAction<SaveInfoEntity>(call.Invoke);

            return result;
        }
        public BaseResultEntity ChangePassword(string oldPassword, string newPassword)
        {
            var call = new ChangePasswordCall { Owner = this, OldPassword = oldPassword, NewPassword = newPassword };
            var result =
                ExecuteResultAction<SaveInfoEntity>(call.Invoke);

            return result;
        }
        public BaseResultEntity CheckIn(Guid connectionID)
        {
            var call = new CheckInCall { Owner = this, ConnectionID = connectionID };
            var result =
                ExecuteResultAction<SaveInfoEntity>(call.Invoke);
            
            return result;
        }
        public BaseResultEntity CheckOut(Guid connectionID, string comment, DateTime? expirationDate)
        {
            var call = new CheckOutCall { Owner = this, ConnectionID = connectionID, Comment = comment, ExpirationDate = expirationDate };
            var result =
                ExecuteResultAction<SaveInfoEntity>(call.Invoke);
            
            return result;
        }

        public bool CheckInPamCredential(Guid pamCredentialID)
        {
            // Without a current user id no server call is made, and the method reports false.
            if (SecurityManager.UserInfoID == null)
                return false;
            
            // If ApiClient is null the comparison is against null and yields false rather than
            // throwing.
            return ApiClient?.PamCheckin(SecurityManager.UserInfoID.Value, pamCredentialID) == ResultEnum.Success;
        }

        public PamCheckout CheckoutPamCredential(PamCheckout checkout)
        {
            var call = new CheckoutPamCredentialCall { Owner = this, Checkout = checkout };
            var result =
                ExecuteAction<InfoDataEntity<PamCheckout>>(call.Invoke, ExecuteActionLogMode.None);

            // Only a null result is filtered out here. Data is returned whatever the value of
            // Result.
            if (result == null)
                return null;

            return result.Data;
        }

        public ConnectionHandbookPage CreateConnectionHandbookPage(ConnectionHandbookPage connectionHandbookPage)
        {
            var call = new CreateConnectionHandbookPageCall { Owner = this, ConnectionHandbookPage = connectionHandbookPage };
            return
                ExecuteDataAction<ConnectionHandbookPage>(call.Invoke);
        }
        public string CreatePasswordTemplate(PasswordConfiguration passwordConfiguration)
        {
            var call = new CreatePasswordTemplateCall { Owner = this, PasswordConfiguration = passwordConfiguration };
            var result = ExecuteAction<InfoDataEntity<string>>(call.Invoke, ExecuteActionLogMode.None);

            // Any result other than Success gives null, which matches DownloadRecording.
            if (result == null || result.Result != ResultEnum.Success)
                return null;

            return result.Data;
        }
        public BaseResultEntity DeleteAttachment(AttachmentItem attachment)
        {
            var call = new DeleteAttachmentCall { Owner = this, Attachment = attachment };
            return
                ExecuteResultAction<DeleteInfoEntity>(call.Invoke);
        }
        public bool DeleteConnection(Connection connection)
        {
            var call = new DeleteConnectionCall { Owner = this, Connection = connection };
            var result =
                ExecuteAction<DeleteInfoEntity>(call.Invoke, ExecuteActionLogMode.None);

            // Returns true only when the delete reports Success, and a null result and any other
            // status both give false.
            if (result != null)
            {
                if(result.Result == ResultEnum.Success)
                    return true;

                return false;
            }

            return false;
        }
    }
}
