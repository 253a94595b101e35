using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Host;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests.Services
{
	/// <summary>
	/// The logs of a local SQLite data source, written, read and deleted as on MariaDB.
	/// </summary>
	public class SQLiteLogTests
	{
		[Fact]
		public void SessionLogsAreWrittenReadClosedAndDeleted()
		{
			Program.Start(null);
			var dataSource = new SQLiteConnectionDataSource { Name = "Local", Database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db") };
			try
			{
				Assert.True(dataSource.Initialize());
				MySQLDataSourceTests.LogSessions(dataSource);
			}
			finally
			{
				Application.Shutdown();
				File.Delete(dataSource.Database);
			}
		}

		/// <summary>
		/// An administration audit (written behind the edition check, as SessionLogsAreWrittenReadClosedAndDeleted does)
		/// keeps its date, its comment and the logged user in their own columns.
		/// </summary>
		[Fact]
		public void AnAdministrationAuditIsStoredInItsColumns()
		{
			Program.Start(null);
			var dataSource = new SQLiteConnectionDataSource { Name = "Local", Database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db") };
			try
			{
				Assert.True(dataSource.Initialize());
				var audit = new LogAdministrationAuditInfo(dataSource.ID.ToString(), ConnectionLogMessage.UserAdded, "alice", "Added for the night shift");
				var insertLog = typeof(LogSubDataSource).GetMethod("InsertLog", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(LogAdministrationAuditInfo) }, null);
				insertLog.Invoke(dataSource.Log, new object[] { audit });

				var logged = dataSource.Log.GetLog(new LogFilter { Message = "alice" }).Single();
				Assert.Equal(new object[] { "Added for the night shift", audit.StartDateTime, null, null }, new object[] { logged.Comment, logged.StartDateTime, logged.ConnectionUsername, logged.GroupName });
			}
			finally
			{
				Application.Shutdown();
				File.Delete(dataSource.Database);
			}
		}
	}
}
