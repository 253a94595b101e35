/*
 * Runs each web API request, passed in as a delegate, through ExecuteAction under a profiling
 * stopwatch. ExecuteAction checks for user cancellation, logs off and retries on some result
 * codes, HTTP statuses and errors, and turns the remaining failures into
 * UserCancelConnectionException, GoOfflineException or TryGoOfflineException. GetData,
 * GetMultipleData and Save unwrap the response and fall back to a default value after logging
 * through LogNoResult. The private *Request methods are the delegates passed in, and the
 * *WithLogin variants call PrepareLogin first. All of them share the instance's webClient,
 * ApiClient, DataSource, UserCanceled and retryExpiredSession state.
 */
using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models.DPS;
using Daldevel.RemoteDesktopManager.Business.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public sealed partial class RDMSWebApiClient : IRDMSClient
    {
        public RDMSWebApiClient()
        {
            // This flag decides whether ExecuteAction retries after an expired-session result code
            // or a matching error message, or throws UserCancelConnectionException for that error
            // message instead.
            this.retryExpiredSession = global::l.c(4) != 0;
        }

        public BaseResultEntity UploadAttachmentDocument(Guid attachmentID, byte[] data)
        {
            // If ExecuteAction yields no response, Save logs it and returns a result whose Result
            // is SaveResult.Error, never null.
            return this.Save<SaveInfoEntity>(() => this.webClient.UploadAttachmentDocument(attachmentID, data));
        }

        public bool ValidateToken()
        {
            // When no response comes back, GetData returns default(bool), which is false.
            return this.GetData<bool>(() => this.webClient.ValidateToken());
        }

        /// <summary>
        /// Does nothing for a null loginInfo or when remote profiling is off; otherwise writes each
        /// entry in ProfilerLogs to the debug log.
        /// </summary>
        private static void LogProfilerLogs(RDMSLoginInfo loginInfo)
        {
            if (loginInfo == null)
            {
                return;
            }

            if (!ProfileService.IsRemoteEnabled)
            {
                return;
            }

            if (!ArrayUtils.IsNullOrEmpty((Array)loginInfo.ProfilerLogs))
            {
                ExtensionUtils.ForEach(loginInfo.ProfilerLogs, log => LogManager.LogDebug(log, true));
            }
        }

        /// <summary>
        /// Copies the current remote-profiling setting onto webClient so that requests report
        /// profiler data only while ProfileService allows it; skipped while webClient is null.
        /// </summary>
        private void UpdateProfilerEnabled()
        {
            if (this.webClient == null)
            {
                return;
            }

            this.webClient.ProfilerEnabled = ProfileService.IsRemoteEnabled;
        }

        /// <summary>
        /// Invokes action at most once directly, and every other attempt goes through Retry. Each
        /// path returns a response, returns default(TResult), or throws a connection exception that
        /// callers use to cancel or go offline.
        /// </summary>
        private TResult ExecuteAction<TResult>(WebApiFunction<TResult> action, ExecuteActionLogMode logMode = default(ExecuteActionLogMode))
            where TResult : BaseResultEntity
        {
            // Checking cancellation first means a canceled session makes no network call and
            // returns null.
            if (this.UserCanceled)
            {
                return default(TResult);
            }

            // The key labels the stopwatch and the retry stopwatch; with profiling on, the
            // delegate's method name is appended so timings identify the request.
            string key = global::k.a(11264);
            if (DebugStopwatchManager.IsProfilingEnabled)
            {
                key = string.Format(global::k.a(11289), key, ReflectionUtils.ExtractDelegateMethodName(action));
            }

            using (DebugStopwatch stopwatch = DebugStopwatchManager.Create(key, global::l.c(4) != 0, (ProfilerLevel)global::l.c(27)))
            {
                try
                {
                    TResult response = action();

                    if (response == null)
                    {
                        return default(TResult);
                    }

                    // An expired-session result code updates DataSource.IsLogged before Retry logs
                    // off and runs the request again, but only when retrying is enabled.
                    if (this.retryExpiredSession && (int)response.Result == global::l.c(33))
                    {
                        this.DataSource.IsLogged = global::l.c(0) != 0;
                        return this.Retry(action, key);
                    }

                    // A specific error message is treated like a lost session: with retrying
                    // disabled it aborts the connection at once, otherwise it goes through Retry.
                    if (response.ErrorMessage == global::k.a(11281))
                    {
                        if (!this.retryExpiredSession)
                        {
                            throw new UserCancelConnectionException();
                        }

                        return this.Retry(action, key);
                    }

                    return response;
                }
                catch (WebException ex)
                {
                    // ex.Response is null when no HTTP response arrived, for example on a
                    // connection failure, so every status check guards against null.
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    if (response != null && (int)response.StatusCode == global::l.c(1300))
                    {
                        return this.Retry(action, key);
                    }

                    // logged keeps its initial value for any log mode other than the two handled
                    // here; when it ends up true, the error is escalated instead of retried.
                    bool logged = global::l.c(0) != 0;
                    if (logMode == default(ExecuteActionLogMode))
                    {
                        logged = LogManager.LogSilentError(ex);
                    }
                    else if ((int)logMode == global::l.c(4))
                    {
                        logged = LogManager.LogDebug(ex, global::l.c(4) != 0);
                    }

                    if (logged)
                    {
                        if (this.DataSource.IsOffline)
                        {
                            throw new GoOfflineException(ex.Message) { DisablePrompt = global::l.c(4) != 0 };
                        }

                        throw new UserCancelConnectionException(ex.Message);
                    }

                    // An unlogged failure with this second status code asks the caller to try
                    // going offline; any other unlogged failure falls through to Retry.
                    if (response != null && (int)response.StatusCode == global::l.c(1301))
                    {
                        throw new TryGoOfflineException(ex.Message);
                    }

                    return this.Retry(action, key);
                }
                catch (Exception ex)
                {
                    // Cancellation exceptions propagate unchanged. Other errors are logged unless
                    // the user canceled, then the thread pauses before the single fallback attempt
                    // below.
                    if (ErrorManager.IsException<UserCancelConnectionException>(ex))
                    {
                        throw;
                    }

                    if (!this.UserCanceled)
                    {
                        LogManager.LogSilentError(ex);
                    }

                    Thread.Sleep(global::l.c(1302));
                }

                // Reached only from the general catch block, so a cancellation during the pause
                // returns null instead of retrying.
                if (this.UserCanceled)
                {
                    return default(TResult);
                }

                // This is the last attempt, and errors from it are not retried again: a
                // WebException with the offline status becomes TryGoOfflineException, and
                // everything else is rethrown unless the user has canceled.
                try
                {
                    return this.Retry(action, key);
                }
                catch (WebException ex)
                {
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    if (response != null && (int)response.StatusCode == global::l.c(1301))
                    {
                        throw new TryGoOfflineException(ex.Message);
                    }

                    throw;
                }
                catch (Exception ex)
                {
                    if (ErrorManager.IsException<UserCancelConnectionException>(ex))
                    {
                        throw;
                    }

                    if (this.UserCanceled)
                    {
                        return default(TResult);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the Data of the response, or default(TResult) after logging when ExecuteAction
        /// yields null.
        /// </summary>
        private TResult GetData<TResult>(WebApiFunction<InfoDataEntity<TResult>> action)
        {
            var infoDataEntity = this.ExecuteAction(action, (ExecuteActionLogMode)global::l.c(0));

            if (infoDataEntity != null)
            {
                return infoDataEntity.Data;
            }

            this.LogNoResult(action);
            return default(TResult);
        }

        /// <summary>
        /// On a null response, returns a newly allocated array rather than null, so callers can
        /// iterate the result without a null check.
        /// </summary>
        private TResult[] GetMultipleData<TResult>(WebApiFunction<InfoMultipleDataEntity<TResult>> action)
        {
            var multDataEntity = this.ExecuteAction(action, (ExecuteActionLogMode)global::l.c(0));

            if (multDataEntity != null)
            {
                return multDataEntity.Data;
            }

            this.LogNoResult(action);
            return new TResult[global::l.c(0)];
        }

        private BaseResultEntity Save<TResult>(WebApiFunction<TResult> action)
            where TResult : BaseResultEntity
        {
            // The cast is needed because ExecuteAction returns TResult, while Save always reports
            // through the base result type.
            var saveInfo = (BaseResultEntity)this.ExecuteAction(action, (ExecuteActionLogMode)global::l.c(0));

            if (saveInfo != null)
            {
                return saveInfo;
            }

            this.LogNoResult(action);
            return new BaseResultEntity()
            {
                Result = SaveResult.Error
            };
        }

        /// <summary>
        /// Runs PrepareLogin and then the action directly, with no retry or exception handling;
        /// those come from ExecuteAction when a *WithLogin method is passed to it as the delegate.
        /// </summary>
        private TResult ExecuteWithLogin<TResult>(WebApiFunction<TResult> action)
            where TResult : BaseResultEntity
        {
            PrepareLogin();
            return action();
        }

        /// <summary>
        /// Builds the same key as ExecuteAction, so the silent error names the request whenever
        /// profiling is enabled.
        /// </summary>
        private void LogNoResult<TResult>(WebApiFunction<TResult> action)
            where TResult : BaseResultEntity
        {
            string key = global::k.a(11264);
            if (DebugStopwatchManager.IsProfilingEnabled)
            {
                key = string.Format(global::k.a(11289), key, ReflectionUtils.ExtractDelegateMethodName(action));
            }

            LogManager.LogSilentError(string.Format(global::k.a(82246), key));
        }

        /// <summary>
        /// Pauses, pumps pending UI messages with Application.DoEvents, and logs off the data
        /// source. It then runs the action once under a stopwatch whose key has a suffix, so
        /// retries are timed separately.
        /// </summary>
        private TResult Retry<TResult>(WebApiFunction<TResult> action, string key)
            where TResult : BaseResultEntity
        {
            Thread.Sleep(global::l.c(1302));
            Application.DoEvents();
            this.DataSource.Logoff(global::l.c(0) != 0);

            using (var debugStopwatch = DebugStopwatchManager.Create(key + global::k.a(11303), global::l.c(4) != 0, (ProfilerLevel)global::l.c(27)))
            {
                TResult result;
                try
                {
                    result = action();
                }
                catch (NullReferenceException)
                {
                    // A NullReferenceException is swallowed, giving a null result, only when
                    // webClient is null; otherwise it is rethrown.
                    if (this.webClient != null)
                    {
                        throw;
                    }

                    return default(TResult);
                }

                if (result == null)
                {
                    return default(TResult);
                }

                // If the retried request still reports the expired-session code, the connection is
                // aborted, so a failed session is retried at most once per path.
                if ((int)result.Result == global::l.c(33))
                {
                    throw new UserCancelConnectionException();
                }

                return result;
            }
        }

        /// <summary>
        /// Always returns null, whatever BackupNow does, so ExecuteAction treats the call as having
        /// produced no response.
        /// </summary>
        private InfoDataEntity<bool> BackupNowRequest()
        {
            this.ApiClient.BackupNow();
            return null;
        }

        /// <summary>
        /// Each *Request method below only forwards to ApiClient or webClient; timing, retries and
        /// error mapping come from the wrapper it is passed to.
        /// </summary>
        private InfoDataEntity<string[]> GenerateAlternateBackupCodesRequest()
        {
            return this.ApiClient.GenerateAlternateBackupCodes();
        }

        private InfoDataEntity<bool> GenerateSendAlternateEmailValidationCodeWithLogin()
        {
            return this.ExecuteWithLogin(() => this.GenerateSendAlternateEmailValidationCodeRequest());
        }

        private InfoDataEntity<bool> GenerateSendAlternateEmailValidationCodeRequest()
        {
            return this.webClient.GenerateSendAlternateEmailValidationCode();
        }

        private InfoDataEntity<AccountInfoEntity> GetAccountInfoWithLogin()
        {
            return this.ExecuteWithLogin(() => this.GetAccountInfoRequest());
        }

        private InfoDataEntity<AccountInfoEntity> GetAccountInfoRequest()
        {
            return this.webClient.GetAccountInfo();
        }

        private InfoMultipleDataEntity<ConnectionStateInformation> GetAllConnectionStatesRequest()
        {
            return this.ApiClient.GetAllConnectionStates();
        }

        private InfoDataEntity<AuthAnvilSettingsEntity> GetAuthAnvilSettingsRequest()
        {
            return this.webClient.GetAuthAnvilSettings();
        }

        private InfoDataEntity<BackupJobEntity> GetBackupJobRequest()
        {
            return this.ApiClient.GetBackupJob();
        }

        private InfoDataEntity<string> GetConnectionOverridesHashRequest()
        {
            return this.ApiClient.GetConnectionOverridesHash();
        }

        private InfoDataEntity<CustomUserPasswordPolicy>
            GetCustomUserPasswordPolicyRequest()
        {
            return this.webClient.GetCustomUserPasswordPolicy();
        }

        private InfoDataEntity<DataSourceInfoEntity> GetDataSourceInfoRequest()
        {
            return this.ApiClient.GetDataSourceInfo();
        }

        private InfoDataEntity<DataSourcePermissionModel>
            GetDataSourcePermissionsRequest()
        {
            return this.ApiClient.GetDataSourcePermissions();
        }

        private InfoMultipleDataEntity<DataSourceSettingHistoryEntity>
            GetDataSourceSettingHistoriesRequest()
        {
            return this.ApiClient.GetDataSourceSettingHistories();
        }

        private InfoDataEntity<DuoSettingsEntity> GetDuoSettingsWithLogin()
        {
            return this.ExecuteWithLogin(() => this.GetDuoSettingsRequest());
        }

        private InfoDataEntity<DuoSettingsEntity> GetDuoSettingsRequest()
        {
            // Tells the server whether it supports encrypted Duo fields, taken from
            // DataSource.ServerInfo, so the request matches what the server can return.
            return this.webClient.GetDuoSettings(this.DataSource.ServerInfo.SupportsEncryptedDuoFields);
        }

        private InfoDataEntity<DataSourceSettings> GetDataSourceSettingsRequest()
        {
            return this.ApiClient.GetDataSourceSettings(global::l.c(4) != 0);
        }

        /// <summary>
        /// Fetches the force-public-IP-validation setting after PrepareLogin, like the other
        /// *WithLogin methods.
        /// </summary>
        private InfoDataEntity<bool> ExecuteBooleanRequestWithLogin()
        {
            return this.ExecuteWithLogin(() => this.webClient.GetForcePublicIPValidation());
        }
    }
}
