/*
 * Wraps the server's backup endpoints: starting a backup, reading and saving the backup job, and
 * listing one job's database backup logs. Each method makes a single call to the shared request
 * helpers.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public void BackupNow()
		{
			PutRequest("/backup/backupnow");
		}

		public InfoDataEntity<BackupJobEntity> GetBackupJob()
		{
			return GetInfoDataRequest<BackupJobEntity>("/backup/getbackupjob");
		}

		public InfoMultipleDataEntity<BackupLogEntity> GetDatabaseBackupLogs(string backupJobId)
		{
			// The job id is sent as the request body, not as a path segment.
			return GetInfoMultipleFromBodyDataRequest<string, BackupLogEntity>("/backup/getdatabasebackuplogs", backupJobId);
		}

		public SaveInfoEntity SaveBackupJob(BackupJobEntity backupJob)
		{
			return this.PutRequest<BackupJobEntity>("/backup/savebackupjob", backupJob);
		}
	}
}
