/*
 * Reads and writes connection log data: adding and updating log entries, querying administration
 * logs, entry logs, login attempts and server messages, and deleting or backing up logs. Every
 * method that takes a filter sends it as the request body. Name and profiler lists come from plain
 * routes.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public SaveInfoEntity AddLogEntry(ConnectionLogEntity logEntry)
		{
			// Adding a log entry posts to "/logentry/add/". UpdateLogEntry replaces a whole entry
			// with a PUT, and UpdateLogEntryEnd posts a separate update model.
			return this.PostRequest<ConnectionLogEntity>("/logentry/add/", logEntry);
		}

		public InfoDataEntity<bool> DeleteConnectionLogs(DeleteConnectionLogFilter filter)
		{
			// Deletion and backup both take DeleteConnectionLogFilter, so the same filter instance
			// can be passed to each. Deletion reports a bool in Data, and backup returns a string.
			return this.GetInfoDataFromBodyRequest<DeleteConnectionLogFilter, bool>("/logs/delete", filter);
		}

		public InfoMultipleDataEntity<ConnectionLogEntity> GetAdministrationLogs(LogAdministrationFilter logFilter)
		{
			return this.GetInfoMultipleFromBodyDataRequest<LogAdministrationFilter, ConnectionLogEntity>("/administration-logs", logFilter);
		}

		public InfoMultipleDataEntity<ConnectionLastUsageEntity> GetConnectionLastUsageLog()
		{
			return this.GetInfoMultipleDataRequest<ConnectionLastUsageEntity>("/logs/connection-last-usage");
		}

		public InfoDataEntity<string> GetConnectionLogsBackup(DeleteConnectionLogFilter filter)
		{
			return this.GetInfoDataFromBodyRequest<DeleteConnectionLogFilter, string>("/logs/backup", filter);
		}

		public InfoMultipleDataEntity<ConnectionLogEntity> GetLogEntries(LogFilterEntity logFilter)
		{
			return this.GetInfoMultipleFromBodyDataRequest<LogFilterEntity, ConnectionLogEntity>("/log-entries", logFilter);
		}

		public InfoMultipleDataEntity<string> GetLoggedUserNames()
		{
			return this.GetInfoMultipleDataRequest<string>("/loggedusernames");
		}

		public InfoMultipleDataEntity<LoginAttemptEntity> GetLoginAttempt(LoginAttemptFilterEntity filter)
		{
			return this.GetInfoMultipleFromBodyDataRequest<LoginAttemptFilterEntity, LoginAttemptEntity>("/loginattempt", filter);
		}

		public InfoMultipleDataEntity<LogMessageEntity> GetLogMessages(LogServerFilter filterMessage)
		{
			return this.GetInfoMultipleFromBodyDataRequest<LogServerFilter, LogMessageEntity>("/logmessages", filterMessage);
		}

		public InfoMultipleDataEntity<string> GetLogProfilers()
		{
			return this.GetInfoMultipleDataRequest<string>("/logprofilers");
		}

		public SaveInfoEntity UpdateLogEntry(ConnectionLogEntity logEntry)
		{
			return this.PutRequest<ConnectionLogEntity>("/log-entry", logEntry);
		}

		public SaveInfoEntity UpdateLogEntryEnd(UpdateLogEntryEntity logEntry)
		{
			return this.PostRequest<UpdateLogEntryEntity>("logentry/update", logEntry);
		}
	}
}
