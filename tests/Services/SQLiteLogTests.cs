using System;
using System.IO;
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
	}
}
