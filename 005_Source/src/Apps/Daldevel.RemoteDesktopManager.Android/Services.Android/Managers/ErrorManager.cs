/*
 * Builds diagnostic error-report text and decides how a failed data-source connection ends:
 * cancelled, retried after a schema prompt, reported in a dialog, or switched to offline mode.
 * ProcessConnectionException uses IsException and AsException to classify the failure. Those
 * helpers search the exception, its InnerException chain and every member of an AggregateException
 * for a given type, optionally filtered by message fragments. BuildErrorDetails walks the same
 * tree and renders it as text separated by line-break tags. ConnectionManager.IsReady and the data
 * source's UserCancelled flag are the shared state that the connection handler sets before each
 * return.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ErrorManager
    {
        /// <summary>
        /// Fills one format template with fourteen positional values, then appends the optional
        /// details and the optional full diagnostic report, each after its own header string.
        /// </summary>
        public static string GetErrorReportContent(string content, bool includeDiagnostic, string details = null)
        {
            // Every slot starts empty, so the template still formats when there is no data source
            // or the edition is not enterprise, and the unused slots render as nothing.
            var dbVersion = string.Empty;
            var endUserLicense = string.Empty;
            var serialNumber = string.Empty;
            var expirationDate = string.Empty;
            var databaseInformation = string.Empty;

            if (ConnectionManager.DataSource != null)
            {
                dbVersion = ConnectionManager.DataSource.DataSourceType.ToString();

                databaseInformation = ConnectionManager.DataSource.GetErrorMessageInformation();
                // The end line is appended only when there is text, so an empty information block
                // adds no blank line to the report.
                if (!string.IsNullOrEmpty(databaseInformation))
                    databaseInformation += DefaultSettings.Instance.EndLine;
            }

            if (RegistrationManager.IsEnterpriseEdition)
            {
                var endUserLicenseText = OptionManager.Options.RegistrationName;

                endUserLicense = string.Format(ParserUtils.Ensure(ParserUtils.Get<string>(IPCServerService.NativeMessageWord, ParserUtils.Get()), ParserUtils.Get()), endUserLicenseText);

                var serial = RegistrationManager.Serial;
                // With default registration, the serial shown comes from
                // AccountManager.LicenseAccount instead of RegistrationManager.Serial.
                if (OptionManager.Options.UseDefaultRegistration)
                {
                    serial = ParserUtils.Ensure(AccountManager.LicenseAccount, ParserUtils.Get());
                }

                serialNumber = string.Format(ParserUtils.Ensure(ParserUtils.Get<string>(IPCServerService.ModifyDataSourceWord, ParserUtils.Get()), ParserUtils.Get()), serial);

                if (RegistrationManager.UpgradeExpiration != null)
                {
                    expirationDate = string.Format(ParserUtils.Ensure(ParserUtils.Get<string>(IPCServerService.ModifyDataSourceWord, ParserUtils.Get()), ParserUtils.Get()), RegistrationManager.GetExpirationLabel());
                }
            }

            // Argument order must match the placeholder indices in the template, so adding or
            // moving a value means changing both. Terminal-services state is lowercased to "true"
            // or "false".
            var diagnostic = string.Format(ParserUtils.Ensure(ParserUtils.Get<string>(Annotation.Error, ParserUtils.Get()), ParserUtils.Get()),
                                                                        dbVersion,
                                                                        databaseInformation,
                                                                        endUserLicense,
                                                                        serialNumber,
                                                                        expirationDate,
                                                                        Application.CurrentCulture.Name,
                                                                        SystemService.OSInfo,
                                                                        ApplicationManager.RunningSinceText,
                                                                        ApplicationManager.MemoryUsageText,
                                                                        EmbeddedViewService.ConnectionCount,
                                                                        SystemUtils.IsRunningInTerminalServices.ToString().ToLower(),
                                                                        content,
                                                                        ApplicationConstants.AppLog,
                                                                        FileManager.ApplicationDirectory);


            // Details go in before the diagnostic report, so when both are present the report ends
            // with the diagnostic section.
            if (!string.IsNullOrEmpty(details))
            {
                diagnostic += ParserUtils.Ensure(ParserUtils.Get<string>(Actions.Annotation, ParserUtils.Get())) + details;
            }

            if (includeDiagnostic)
            {
                diagnostic += ParserUtils.Ensure(ParserUtils.Get<string>(IPCServerService.UpadteFormulaWord, ParserUtils.Get())) + DiagnosticService.CreateDiagnosticReport();
            }

            return diagnostic;
        }
        /// <summary>
        /// Checks run in a fixed order and the first matching case returns, so moving a block
        /// changes which handling a wrapped or combined exception gets.
        /// </summary>
        public static void ProcessConnectionException(BaseConnectionDataSource connectionDataSource, Exception e, string message = null)
        {
            // AsException searches nested and aggregated exceptions, so a mismatch exception
            // wrapped inside another still reaches this branch.
            var exception = e.AsException<AdalUserMismatchConnectionException>();
            if (exception != null)
            {
                ConnectionManager.IsReady = false;
                UIService.ShowErrorMessage(string.Format(MsgResources.ConnectionFailedDueToMismatchOfUsersDuringTheAuthenticationProcess,
                    exception.RequestedUser,
                    exception.ReturnedUser
                    ));
                ConnectionManager.DataSource.UserCancelled = true;
                return;
            }

            // A disconnect marks the source cancelled and not ready. Only a Retry answer to the
            // schema dialog clears the cancel flag and refreshes all connections.
            if (e.IsException<DisconnectConnectionException>())
            {
                ConnectionManager.IsReady = false;
                ConnectionManager.DataSource.UserCancelled = true;
                if (UIService.ShowSchemaError(e) == DialogResult.Retry)
                {
                    // The flag reset and the refresh are queued through ThreadManager.Push rather
                    // than run inline.
                    ThreadManager.Push(() =>
                    {
                    DataSourceManager.DataSource.UserCancelled = false;
                    ActionService.RefreshConnections(false, false, true, false, RefreshConnectionsMode.All);
                    });
                }
                return;
            }

            // When the go-offline prompt is disabled, the method returns without touching IsReady
            // or UserCancelled.
            if (UIService.DisablePromptGoOffline)
            {
                return;
            }

            // Called before the offline engine and its custom security are read below.
            OfflineManager.LoadSecurity(connectionDataSource);

            var offlineEngine = DataSourceManager.DataSource.OfflineEngine;
            CustomSecurity customSecurity = null;

            if (offlineEngine != null)
            {
                // With no offline engine, customSecurity stays null. The null-conditional chain
                // passes null when User or UserSecurity is missing.
                customSecurity = SerializationManager.LoadObjectFromString<CustomSecurity>(offlineEngine.User?.UserSecurity?.CustomSecurity);
            }

            // Offline is not allowed when custom security says Default or Disabled, or when
            // OfflineModeAvailable is false. If customSecurity is null, only OfflineModeAvailable
            // decides.
            if ((customSecurity != null && (customSecurity.OfflineMode == OfflineMode.Default || customSecurity.OfflineMode == OfflineMode.Disabled)) || !OfflineManager.OfflineModeAvailable(connectionDataSource))
            {
                // A plain user cancel, one that is not also a TryGoOfflineException, ends quietly.
                // Any other failure shows the error dialog and leaves the source not ready and
                // cancelled.
                if (e.IsException<UserCancelConnectionException>() && !e.IsException<TryGoOfflineException>())
                {
                    ConnectionManager.DataSource.UserCancelled = true;
                    return;
                }

                UIService.ShowUnableToConnectToDataSource(connectionDataSource, e, message, false, false);
                ConnectionManager.IsReady = false;
                ConnectionManager.DataSource.UserCancelled = true;
                return;
            }

            // Offline is allowed here. A user cancel during a return to online sends the source
            // back offline.
            if (e.IsException<UserCancelConnectionException>() && !e.IsException<TryGoOfflineException>())
            {
                if (connectionDataSource.IsGoingOnline)
                {
                    OfflineManager.GoOffline(connectionDataSource, true);
                }
                ConnectionManager.DataSource.UserCancelled = true;
                return;
            }

            // A GoOfflineException asks for offline directly. Without one, and with neither
            // AutoGoOffline nor KeepOfflineMode set, the user is asked.
            var exceptionGo = e.AsException<GoOfflineException>();

            if (exceptionGo == null && !connectionDataSource.AutoGoOffline && !RepositoryManager.KeepOfflineMode)
            {
                UIService.RestoreApplication(UIService.FrmMain, false);

                // If the application is already offline after restoring the main window, no prompt
                // is shown.
                if (OfflineManager.IsOffline)
                    return;

                // OK keeps the source disconnected and cancelled. Yes marks it ready and goes
                // offline. Any other result returns without changing state.
                var result2 = UIService.ShowUnableToConnectToDataSource(connectionDataSource, e, message, true, false);

                if (result2 == DialogResult.OK)
                {
                    ConnectionManager.IsReady = false;
                    ConnectionManager.DataSource.UserCancelled = true;
                    return;
                }

                if (result2 == DialogResult.Yes)
                {
                    ConnectionManager.IsReady = true;
                    OfflineManager.GoOffline(connectionDataSource, true);
                }

                return;
            }

            // Reached when a GoOfflineException was found or offline switching is automatic. The
            // switch is skipped only when the exception sets DisablePrompt, yet IsReady becomes
            // true either way.
            if (exceptionGo == null || !exceptionGo.DisablePrompt)
            {
                OfflineManager.GoOffline(connectionDataSource, true);
            }

            ConnectionManager.IsReady = true;
        }
        /// <summary>
        /// Depth-first search returning the first exception of type T. With no messages, a type
        /// match is enough. Otherwise its Message must contain at least one non-empty fragment; the
        /// match is ordinal and case-sensitive. Example: fragments {"", "timed out"} skip the empty
        /// entry and match "The wait operation timed out".
        /// </summary>
        public static T AsException<T>(this Exception exception, params string[] messages) where T : Exception
        {
            if (exception == null)
            {
                return null;
            }

            var exceptionT = exception as T;
            if (exceptionT != null)
            {
                if (ArrayUtils.IsNullOrEmpty(messages))
                {
                    return exceptionT;
                }
                if (messages != null && messages.Any(message => !string.IsNullOrEmpty(message) && exceptionT.Message.Contains(message)))
                {
                    return exceptionT;
                }
            }

            // A non-aggregate exception is followed only through InnerException. An
            // AggregateException is searched through its InnerExceptions list instead.
            var aggregatedException = exception as AggregateException;
            if (aggregatedException == null)
            {
                // The recursion ends when InnerException is null, which returns null through the
                // null check at the top.
                return AsException<T>(exception.InnerException, messages);
            }

            foreach (var exception2 in aggregatedException.InnerExceptions)
            {
                exceptionT = AsException<T>(exception2, messages);
                if (exceptionT != null)
                {
                    return exceptionT;
                }
            }

            return null;
        }
        /// <summary>
        /// The URL line comes first, then the type name, message and stack trace, then the extra
        /// message. Nested exceptions follow recursively, but extraMessage is not passed down to
        /// them.
        /// </summary>
        public static string BuildErrorDetails(Exception exception, string extraMessage = null)
        {
            var str = string.Empty;
            var webException = exception as WebException;

            // Response can be null when no reply arrived, so the URL line is written only when a
            // response exists.
            if (webException != null && webException.Response != null)
            {
                str += $" [URL]: {webException.Response.ResponseUri}<br><br>";
            }

            str += $"{exception.GetType().Name}: {exception.Message}<br>{exception.StackTrace}<br><br>";
            if (!string.IsNullOrEmpty(extraMessage))
            {
                str += $"ExceptionMessage: {extraMessage}<br>";
            }

            if (exception.InnerException != null)
                str += $"Inner Exception: <br>{BuildErrorDetails(exception.InnerException)}";

            // For an AggregateException, InnerException is the first member of InnerExceptions, so
            // that member is rendered under both the inner heading and this loop.
            if (exception is AggregateException aggregatedException)
            {
                foreach (var ex in aggregatedException.InnerExceptions)
                {
                    str += "AggregateException: <br>" + BuildErrorDetails(ex);
                }
            }

            return str;
        }
        /// <summary>
        /// Same search as AsException, but it reports whether a match exists instead of returning
        /// it.
        /// </summary>
        public static bool IsException<T>(this Exception exception, params string[] messages) where T : Exception
        {
            if (exception == null)
            {
                return false;
            }

            var exceptionT = exception as T;
            if (exceptionT != null)
            {
                if (ArrayUtils.IsNullOrEmpty(messages))
                {
                    return true;
                }
                if (messages != null && messages.Any(message => !string.IsNullOrEmpty(message) && exceptionT.Message.Contains(message)))
                {
                    return true;
                }
            }

            var aggregatedException = exception as AggregateException;
            if (aggregatedException == null)
            {
                return IsException<T>(exception.InnerException, messages); ;
            }

            foreach (var exception2 in aggregatedException.InnerExceptions)
            {
                if (IsException<T>(exception2, messages))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Passes when any of six message fragments appears in a SqlException anywhere in the tree.
        /// The fragments are case-sensitive substrings of the English server messages.
        /// </summary>
        public static bool IsSqlConnectionTypeException(this Exception exception)
        {
            if (exception.IsException<SqlException>("The wait operation timed out"))
                return true;

            if (exception.IsException<SqlException>("A network error occurred while attempting to open a connection"))
                return true;

            if (exception.IsException<SqlException>("An error has occurred while establishing a connection to the server."))
                return true;

            if (exception.IsException<SqlException>("A transport-level error has occurred when receiving results from the server"))
                return true;

            if (exception.IsException<SqlException>("The semaphore timeout period has expired"))
                return true;

            return exception.IsException<SqlException>("HResult E_FAIL has been returned");
        }
        /// <summary>
        /// Matches on SqlException.Number; no codes means any SqlException matches. Example: with
        /// codes 50 and 53, an exception whose Number is 53 matches. A SqlException that does not
        /// match falls through to its inner exception. Aggregate members are not searched.
        /// </summary>
        public static bool IsSQLException(this Exception exception, params int[] errorCodes)
        {
            if (exception == null)
            {
                return false;
            }

            var exceptionT = exception as SqlException;
            if (exceptionT != null)
            {
                if (ArrayUtils.IsNullOrEmpty(errorCodes))
                {
                    return true;
                }
                if (errorCodes != null && errorCodes.Any(errorCode => exceptionT.Number == errorCode))
                {
                    return true;
                }
            }

            return IsSQLException(exception.InnerException, errorCodes);
        }
        /// <summary>
        /// Shows the schema error through ThreadManager.Invoke. The dialog result is not used here,
        /// unlike the Retry handling in ProcessConnectionException.
        /// </summary>
        public static void ProcessSchemaException(BaseConnectionDataSource connectionDataSource, Exception e)
        {
            ThreadManager.Invoke(() =>
            {
                UIService.ShowSchemaError(e);
            });
        }
        /// <summary>
        /// Lowercases the stack trace so the three markers match regardless of case. A null stack
        /// becomes empty and yields false. Only this exception's own stack is checked, not inner
        /// exceptions.
        /// </summary>
        public static bool StackContainsApplicationCode(this Exception exception)
        {
            if (exception == null)
            {
                return false;
            }

            var callStack = exception.StackTrace != null ? exception.StackTrace.ToLower() : string.Empty;

            if (callStack.Contains("daldevel.remotedesktopmanager"))
            {
                return true;
            }

            if (callStack.Contains("rdmcs"))
            {
                return true;
            }

            return callStack.Contains("rdplus");
        }
    }
}
